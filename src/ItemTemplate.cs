/*
 * Describes one shop item row through integer codes: EffeceType says what the item grants,
 * SaleType which currency pays for it, and IsDisplayCount whether the owned count is shown.
 * CComparer orders these templates by ShopSlot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataSheet;

[System.Reflection.Obfuscation(Exclude = true)]
public class ItemTemplate
{
	/// <summary>
	/// key returns ItemTypeID, so an item is identified by its ItemTypeID.
	/// </summary>
	public int key { get { return ItemTypeID; }}
	public int ItemTypeID;
	public int MapSlot;
	public int EffeceValue;
	public int EffeceType;  // 物品作用类型  1 物品  2 金币  3 神力 4 宝箱 5解锁角色 6 角色升级上限 7 vip 8解锁所有角色 9 解锁所有宠物
	public int ShopID;   //1购买界面  2消耗品界面
	public int ShopSlot;
	public string Name;
	public string Introduction;
	public string Icon;
	public int SaleType;  // 货币类型  1金币,  2神力,  3人民币,  4装备神力
	public int Price;
	public int IsDisplayCount;   //是否显示拥有数量

	/// <summary>
	/// Each test compares one exact code, so at most one of IsItem through IsRoleLevelUp is true
	/// for a template.
	/// </summary>
	public bool IsItem() { return EffeceType == 1; }
	public bool IsMoney() { return EffeceType == 2; }
	public bool IsSmoney() { return EffeceType == 3; }
	public bool IsGift() { return EffeceType == 4; }
	public bool IsRoleUnlock() { return EffeceType == 5; }
	public bool IsRoleLevelMax() { return EffeceType == 6; }
	public bool IsVIP() { return EffeceType == 7; }        // vip
    public bool IsUnlockAllRole() { return EffeceType == 8; }
    public bool IsUnlockAllPet() { return EffeceType == 9; }
    public bool IsRoleLevelUp() { return EffeceType == 10; }        // 角色 升级 只能出现一次

    /// <summary>
    /// Effect types treated as one-time purchases.
    /// </summary>
    public bool IsSpecialEffect() { return IsVIP() || IsRoleLevelUp() || IsRoleLevelMax() || IsRoleUnlock() || IsUnlockAllPet() || IsUnlockAllRole(); }      // 特殊效果 只能买1次

	/// <summary>
	/// SaleType values 1 to 4 each have one test here; any other value makes all four false.
	/// </summary>
	public bool IsMoneyCost() { return SaleType == 1; }
	public bool IsSmoneyCost() { return SaleType == 2; }
	public bool IsRMBCost() { return SaleType == 3; }
	public bool IsRMBCost2() { return SaleType == 4; }

	/// <summary>
	/// Only exactly 1 shows the count; 0 or any other value hides it.
	/// </summary>
	public bool ShowOwnCount() { return IsDisplayCount == 1;  }
}

/// <summary>
/// Sorts ascending by ShopSlot, so a slot 2 item comes before a slot 5 item. Equal slots compare as
/// 0, and List.Sort is not stable, so their relative order is not kept.
/// </summary>
public class CComparer : IComparer<ItemTemplate>
{
		public int Compare (ItemTemplate a ,ItemTemplate b)
		{
				if (a.ShopSlot > b.ShopSlot) return 1;
				else if (a.ShopSlot == b.ShopSlot) return 0;
				else return -1;
		}
}
