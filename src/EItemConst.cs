/// <summary>
/// Item ids of the pet consumables.
/// </summary>
public enum EItemConst
{
    item_milk = 5,
    item_food = 6,
}
