/// <summary>
/// Buff and HUD slot ids of the run. They index PlayLogic's buff timers (all below its BuffMax) and
/// equal the NPC template ids and NpcType values of the same effect, so an ended buff finds its
/// template by the same id.
/// </summary>
public class ItemType
{
    public const int magnet = (int)NpcType.magnet;
    public const int immune = (int)NpcType.shield;
    public const int invincible = (int)NpcType.god;
    public const int speedup = (int)NpcType.addSpeed;
    public const int ride = (int)NpcType.ride;
    public const int doubleprice = (int)NpcType.doubleGold;
    public const int fly = (int)NpcType.fly;
}
