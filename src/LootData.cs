/*
 * Loads loot rows from a CSV, groups them by LootID and rolls random amounts and rates for them.
 * LootTemplate also resolves icons and display names for award types, and LootAward wraps one
 * awarded type, id and count. Init must run before Load, because Load fills the collections that
 * Init creates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DataSheet;

[System.Reflection.Obfuscation(Exclude = true)]
public class LootTemplate
{
		public int LootID;
		public int LootType;	// 1 元宝   2 物品
		public int LootItemID;	
		public int LootValueMin;
		public int LootValueMax;
		public int LootLevel;
		public int LootRate;
		public int LootSlot;

		public bool IsLootMoney ()
		{
				return LootType == 1;
		}

    /// <summary>
    /// Maps LootLevel 1 to 1000, 2 to 10000, and every other level, including 0, to 100.
    /// </summary>
    public int GetLootLevelRate()
    {
        int rate = 0;
        switch(LootLevel)
        {
            case 1:
                rate = 1000;
                break; 
            case 2:
                rate = 10000;
                break; 
            default:
                rate = 100;
                break; 
        }
        return rate;
    }

    /// <summary>
    /// Types 1 and 3 use the first and second magic box icon strings; any other type is read as an
    /// item id and returns that item template's Icon.
    /// </summary>
    public static string GetIcon(int type, int id)
    {
        switch(type)
        {
            case 1:
                return GlobalStringData.Instance().m_arryMagicBoxIcon[0];
            case 3:
                return GlobalStringData.Instance().m_arryMagicBoxIcon[1];
            default:
                ItemTemplate itemTemp = ItemData.Instance().GetTemplate(id);
                return itemTemp.Icon;
        }

    }

    /// <summary>
    /// Type 1 with count 5 gives the soft-currency string followed by "X5". Type 2 shows the item
    /// name without a count, type 4 a fixed string, and unknown types an empty string.
    /// </summary>
    public static string GetName(int type, int id, int count)
    {
        switch(type)
        {
            case 1 :
                return GlobalStringData.Instance().LootSoftCurrency + "X" + count;
            case 3 :
                return GlobalStringData.Instance().LootMagicBox + "X" + count;
            case 2 :
                ItemTemplate itemTemp = ItemData.Instance().GetTemplate(id);
                return itemTemp.Name;
            case 4 :
                return GlobalStringData.Instance().LootNothing;
        }
        return string.Empty;
    }
}


public class LootAward
{
    public int type;
    public int id;
    public int count;
    public LootAward(int t, int i, int c)
    {
        type = t;
        id = i;
        count = c;
    }

    /// <summary>
    /// Type 4 returns the fixed "MagicBox" icon before the template lookup, which would otherwise
    /// read it as an item id.
    /// </summary>
    public string GetIcon()
    {
        if (IsMagicBox())
            return "MagicBox";
        return LootTemplate.GetIcon(type, id);
    }

    public bool IsMagicBox()
    {
        return type == 4;
    }

    public bool IsItem()
    {
        return type == LootType.slotitem;
    }

    public bool IsMoney()
    {
        return type == LootType.money;
    }

    public bool IsSmoney()
    {
        return type == LootType.diamond;
    }
}


public class LootData : DataSource
{
		private static LootData m_shInstance;
		System.Random m_random;
		
		Dictionary<int, List<LootTemplate>> m_loot;

		public List<int> m_lootKey;  // 编辑器里面的列表用

		List<LootTemplate> m_lootList;

		public static LootData Instance ()
		{
				if (m_shInstance == null) {
						m_shInstance = new LootData ();
				}
				return m_shInstance;
		}
		
		public override void Init ()
		{
				url = "media/Data/Loot_Template.csv";
				m_lootList = new List<LootTemplate>();

				m_loot = new Dictionary<int, List<LootTemplate>> ();

				InitRandom ();
		}

		private void InitRandom ()
		{
				// Seeding from the current second gives only 60 possible seeds, so two inits
				// within the same second produce the same roll sequence.
				m_random = new System.Random (DateTime.Now.Second);
		}

		public override void Load ()
		{			
				string text = VFS.AssetBundleManager.Instance().GetText(url) ; 			
				CSVFile mCsvFile = new CSVFile ();
				mCsvFile.LoadFromBuffer (text);
				mCsvFile.ParseHeader ();				
				mCsvFile.Serialize (m_lootList);
				m_lootKey = new List<int> ();

				foreach (LootTemplate temp in m_lootList) {
						int key = temp.LootID;
						List<LootTemplate> list = new List<LootTemplate> ();
						// TryGetValue sets list to null when the ID is missing, discarding the new
						// list, and that is what lets the null check detect a first occurrence.
						m_loot.TryGetValue (key, out list);
						if (list == null) {
								m_loot.Add (key, new List<LootTemplate> ());
								m_lootKey.Add (key);
						}
						m_loot [key].Add (temp);
				}
				m_lootKey.Sort ();
		}

		public List<LootTemplate> GetData ()
		{
				return m_lootList;
		}

		public List<LootTemplate> GetDataByID (int id)
		{
				List<LootTemplate> list;
				// Returns null, not an empty list, for an unknown ID.
				if (m_loot.TryGetValue (id, out list))
						return list;
				return null;
		}

		public int GetLootLength ()
		{
				return m_loot.Count;
		}

		public int GetLootValueByTemp (LootTemplate temp)
		{
        if (temp.LootValueMax == temp.LootValueMin)
        {
            return temp.LootValueMax;
        }
				// Random.Next excludes its upper bound, so min 5 and max 10 yields 5 through 9.
				// Equal bounds are returned directly above.
				return m_random.Next (temp.LootValueMin, temp.LootValueMax);
		}

		public int GetLootRateValue (int total)
		{
				// A total of 100 draws 1 to 99. A total of 1 returns 1, and a total below 1 throws
				// ArgumentOutOfRangeException.
				return m_random.Next (1, total);
		}
}
