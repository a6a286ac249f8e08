/// <summary>
/// Trigger ids shared by the effects.
/// </summary>
public class GlobalV
{
    public enum OtherTriggerType
    {
        OTT_Effect = EffectID.effecthit,
    }
}
