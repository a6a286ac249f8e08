/// <summary>
/// Loot type codes, as LootAward and the benefit wheel read them.
/// </summary>
public class LootType
{
    public const int money = 1;
    public const int slotitem = 2;
    public const int diamond = 3;
}
