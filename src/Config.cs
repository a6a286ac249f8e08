public class Config
{
	public static string GAMEDATANAME = "";
    /// <summary>
    /// The path is relative to the Unity data folder, three levels up from it.
    /// </summary>
    public static string GAMEDATANAMELOCALDISK = string.Concat("file:///", UnityEngine.Application.dataPath, "/../../../product/client/");
    public static string DATA_PATH_LV1 = "Level1";
    public static string ach;
    /// <summary>
    /// Base of the asset paths: the streaming assets folder with a trailing '/'.
    /// </summary>
    public static string aci;
    /// <summary>
    /// The app version; the remote config row with this key applies.
    /// </summary>
    public static string VERSION = "1.0.0";

}
