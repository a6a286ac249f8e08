/// <summary>
/// Settings shared by the logic classes.
/// </summary>
public class CommonLogic
{
    /// <summary>
    /// Layer of the player's runner, compared with a collider's layer.
    /// </summary>
    public const int LAYER_PLAYER = GameDef.LAYER_CHARACTER;

    /// <summary>
    /// Whether this build is set for the common test server, where purchases are granted without a
    /// store. It is not.
    /// </summary>
    public static bool IsSettingForCommonServer()
    {
        return false;
    }
}
