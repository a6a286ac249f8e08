/// <summary>
/// Ids of PlayLogic.OnOtherTrigger. The speed and double-price effects report the same id as their
/// buff; the others stay clear of the NPC classes that UseSlotItem also sends there.
/// </summary>
public class EffectID
{
    public const int effecthit = 1;
    public const int effectaddscore = 2;
    public const int effectchangejump = 5;
    public const int effectchangespeed = ItemType.speedup;
    public const int effectshowmoneyflycount = ItemType.doubleprice;
    public const int effectplayernpcbroken = 11;
    public const int effectgetflybox = 12;
    public const int effectboxget = 13;
    public const int effectquestgetitem = 17;
}
