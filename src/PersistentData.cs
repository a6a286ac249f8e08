/*
 * Defines role, pet and role level-up rows plus two loaders that group them. RoleData groups
 * RoleTemplate rows by Job and PetData groups PetTemplate rows by PetTemplateID, and each also
 * keeps a sorted list of the distinct keys. A lookup takes a key and a level, scans that key's
 * rows for the first matching level, and logs and returns null when none matches. The icon helpers
 * map consume or require types 1 to 3 to magic box icon strings and type 4 to an item template.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DataSheet;

#region role
[System.Reflection.Obfuscation(Exclude = true)]
public partial class RoleTemplate
{
		public int Distance;
    	public float Speed;
		public int ConsumeType1;
		public int ConsumeID1;
		public int ConsumeValue1;
		public int ConsumeType2;
		public int ConsumeID2;
		public int ConsumeValue2;
		public int SilverCoin;
		public int Strength;
		public int FlyAdd;
		public int MagicValue;
		public int ExpValue;
		public string ResourceName2;

		/// <summary>
		/// IsConsume and IsMaxLevel are exact opposites for every row.
		/// </summary>
		public bool IsConsume ()
		{
				return ConsumeType1 > 0 || ConsumeType2 > 0;
		}

		public bool IsMaxLevel ()
		{
				return ConsumeType1 <= 0 && ConsumeType2 <= 0;
		}
}

[System.Reflection.Obfuscation(Exclude = true)]
public class PetTemplate
{
		public int PetTemplateID;
		public string PetName;
		public int PetLevel;
		public int RequireType1;	// 1 金币  2 元宝 3品质改变（仅一次消耗）
		public int RequireID1;
		public int RequireCount1;
		public int RequireType2;
		public int RequireID2;
		public int RequireCount2;
		public int RequireTime;  // 单位(s)
		public int GoldAdd;	    // 每秒增加的金币
		public int ScoreAdd;	        // 每m增加的积分
		public int PowerType1;      //1.魔箱  2.飞跃 3.额外复活 4.多砸一下
		public int PowerValue1;
		public int PowerType2;
		public int PowerValue2;
		public int PowerType3;
		public int PowerValue3;
		public string ResourceName;
		public string PetDisc1;
		public string PetDisc2;
		public int IsSummoned;

		public bool IsSummonable ()
		{
				return IsSummoned == 1;
		}

		/// <summary>
		/// Only RequireType1 is checked, so a row with RequireType2 set but RequireType1 at 0 still
		/// counts as max level.
		/// </summary>
		public bool IsMaxLevel() {
				return RequireType1 == 0;
		}
		
		/// <summary>
		/// Sums the value of every power slot whose type is 1; types 1, 4, 1 with values 10, 2, 5
		/// give 15.
		/// </summary>
		public int EffectMagicBoxRate ()
		{
				int count = 0;
				if (PowerType1 == 1)
						count += PowerValue1;
				if (PowerType2 == 1)
						count += PowerValue2;
				if (PowerType3 == 1)
						count += PowerValue3;

				return count;
		}

		//购买需要元宝
		public static bool IsRMBConsume (int type)
		{
				// Only type 3 counts, the same rule as RoleLevelUp.IsRMBConsume.
				return type == 3;
		}

		public bool IsEffectFly ()
		{
				return PowerType1 == 2 || PowerType2 == 2 || PowerType3 == 2;
		}

		public bool IsEffectRelive ()
		{
				return PowerType1 == 3 || PowerType2 == 3 || PowerType3 == 3;
		}

		/// <summary>
		/// Same summing as EffectMagicBoxRate but for power type 4, so the example there gives 2.
		/// </summary>
		public int EffectHarmCount ()
		{
				int count = 0;
				if (PowerType1 == 4)
						count += PowerValue1;
				if (PowerType2 == 4)
						count += PowerValue2;
				if (PowerType3 == 4)
						count += PowerValue3;

				return count;
		}

    public static  string GetIcon(int type, int ID)
    {
        switch(type)
        {
            case 1:
            case 2:
            case 3:
                // Types 1, 2 and 3 map to icon indices 0, 1 and 2; type 4 is read as an item id.
                return GlobalStringData.Instance().m_arryMagicBoxIcon[type - 1];
            case 4:
                ItemTemplate itemTemp = ItemData.Instance().GetTemplate(ID);
                return itemTemp.Icon;
            default:
                return string.Empty;
        }
    }
}

[System.Reflection.Obfuscation(Exclude = true)]
public class RoleLevelUp
{
		public int Job;
		public int LevelUpType;
		public int Level;
		public int ConsumeType1;
		public int ConsumeID1;
		public int ConsumeValue1;
		public int ConsumeType2;
		public int ConsumeID2;
		public int ConsumeValue2;

    /// <summary>
    /// Uses the same type-to-icon mapping as PetTemplate.GetIcon.
    /// </summary>
    public static string GetConsumeIcon(int type, int id)
    {
        switch (type)
        {
            case 1:
            case 2:
            case 3:
                return GlobalStringData.Instance().m_arryMagicBoxIcon[type - 1];
            case 4:
                ItemTemplate itemTemp = ItemData.Instance().GetTemplate(id);
                return itemTemp.Icon;
            default:
                return string.Empty;
        }
    }

    //购买需要元宝
    public static bool IsRMBConsume(int type)
    {
        return type == 3;
    }

    //可以道具消耗
    public static bool IsItemConsume(int type, int id)
    {
        // True only for type 4 whose item template has EffeceType 1; types 1 to 3 always give
        // false.
        if (type == 4)
        {
            ItemTemplate itemTemp = ItemData.Instance().GetTemplate(id);
            if (itemTemp.IsItem())
            {
                return true;
            }
        }
        return false;
    }
}
#endregion

#region data
public class RoleData : DataSource
{
		private static RoleData m_shInstance;
		/// <summary>
		/// Maps each Job to all rows of that job, in file order.
		/// </summary>
		Dictionary<int, List<RoleTemplate>> m_role;

		public List<int> m_roleKey;  // 编辑器里面的列表用
		/// <summary>
		/// Returns the same list as m_roleKey, which Load fills and sorts.
		/// </summary>
		public List<int> JobList { get { return m_roleKey; } }

		List<RoleTemplate> m_roleList;

		public static RoleData Instance ()
		{
				if (m_shInstance == null) {
						m_shInstance = new RoleData ();
				}
				return m_shInstance;
		}
		
		public override void Init ()
		{
				url = "media/Data/Role_Template.csv";
				m_roleList = new  List<RoleTemplate> ();
				m_role = new Dictionary<int, List<RoleTemplate>> ();
		}

		public override void Load ()
		{			
				string text = VFS.AssetBundleManager.Instance().GetText(url) ; 			
				CSVFile mCsvFile = new CSVFile ();
				mCsvFile.LoadFromBuffer (text);
				mCsvFile.ParseHeader ();				
				mCsvFile.Serialize (m_roleList);
				m_roleKey = new List<int> ();

				// The new list gets overwritten with null for an unseen job, which triggers the
				// add.
				foreach (RoleTemplate temp in m_roleList) {
						int key = temp.Job;
						List<RoleTemplate> list = new List<RoleTemplate> ();
						m_role.TryGetValue (key, out list);
						if (list == null) {
								m_role.Add (key, new List<RoleTemplate> ());
								m_roleKey.Add (key);
						}
						m_role [key].Add (temp);
				}
				// Sorting reorders only the key list; each job's rows keep their file order.
				m_roleKey.Sort ();
		}

		public List<RoleTemplate> GetData ()
		{
				return m_roleList;
		}

		public List<RoleTemplate> GetDataByJob (int job)
		{
				// The indexer throws KeyNotFoundException for an unknown job, before GetRoleTemp
				// can log.
				return m_role [job];
		}

		public int GetJobLength ()
		{
				return m_role.Count;
		}

		/// <summary>
		/// Returns the first row of the job whose Level equals level, so with duplicate levels the
		/// earlier row in the file wins.
		/// </summary>
		public RoleTemplate GetRoleTemp (int job, int level)
		{
				List<RoleTemplate> list = GetDataByJob (job);
				for (int index = 0; index < list.Count; ++index) {
						if (list [index].Level == level)
								return list [index];
				}
				DebugManager.Instance ().Log ("RoleData.GetRoleTemp() 找不到模板表，job " + job + " level" + level);
				return null;
		}
}

public class PetData : DataSource
{
		private static PetData m_shInstance;
		Dictionary<int, List<PetTemplate>> m_pet;

		public List<int> m_petKey;  // 编辑器里面的列表用
		public List<int> PetIDList { get { return m_petKey; } }

		List<PetTemplate> m_petList;

		public static PetData Instance ()
		{
				if (m_shInstance == null) {
						m_shInstance = new PetData ();
				}
				return m_shInstance;
		}
		
		public override void Init ()
		{
				url = "media/Data/Pet_Template.csv";
				m_petList = new  List<PetTemplate> ();
				m_pet = new Dictionary<int, List<PetTemplate>> ();
		}

		public override void Load ()
		{			
				string text = VFS.AssetBundleManager.Instance().GetText(url) ; 			
				CSVFile mCsvFile = new CSVFile ();
				mCsvFile.LoadFromBuffer (text);
				mCsvFile.ParseHeader ();				
				mCsvFile.Serialize (m_petList);
				m_petKey = new List<int> ();

				foreach (PetTemplate temp in m_petList) {
						int key = temp.PetTemplateID;
						List<PetTemplate> list = new List<PetTemplate> ();
						// As in RoleData, TryGetValue overwrites the new list with null for an
						// unseen ID, so the null check catches the first row.
						m_pet.TryGetValue (key, out list);
						if (list == null) {
								m_pet.Add (key, new List<PetTemplate> ());
								m_petKey.Add (key);
						}
						m_pet [key].Add (temp);
				}
				m_petKey.Sort ();
		}

		public List<PetTemplate> GetData ()
		{
				return m_petList;
		}

		public List<PetTemplate> GetDataByID (int id)
		{
				// Throws KeyNotFoundException for an unknown ID.
				return m_pet [id];
		}

		/// <summary>
		/// Counts distinct pet IDs, despite the name.
		/// </summary>
		public int GetJobLength ()
		{
				return m_pet.Count;
		}
		/// <summary>
		/// Returns the first row of the ID whose PetLevel equals level; otherwise logs and returns
		/// null.
		/// </summary>
		public PetTemplate GetPetTemp (int id, int level)
		{
				List<PetTemplate> list = GetDataByID (id);
				for (int index = 0; index < list.Count; ++index) {
						if (list [index].PetLevel == level)
								return list [index];
				}
				DebugManager.Instance ().Log ("PetData.GetPetTemp() 找不到模板表，id " + id + " level" + level);
				return null;
		}
}
#endregion
