/*
 * Loads quest rows from a CSV into an int-keyed dictionary and resolves them by ID; each quest has
 * up to three target ID and count pairs plus reward fields. Init must run before Load.
 */
using UnityEngine;
using System.Collections.Generic;
using DataSheet;

[System.Reflection.Obfuscation(Exclude = true)]
public class QuestTemplate
{
    public int key
    {
        get { return QuestID; }
    }

		public int QuestID;
		public int TargetID1  ;
		public int TargetCount1  ;
		public string Desc1 ;
		public int TargetID2  ;
		public int TargetCount2  ;
		public string Desc2 ;
		public int TargetID3 ;
		public int TargetCount3 ;
		public string Desc3 ;
		public int FinishTime ;
		public int RewardType ; // 1 角色数据固定改变  2 宠物数据固定改变  3 角色数据现有值改变
		public int RewardID ;
		public int RewardCount ;
    	 public int LootID ;

		/// <summary>
		/// Returns the slot of a target ID, checking slots in order, so an ID listed twice reports
		/// its first slot. With TargetID2 set to 7, IsTargetID(7) returns 1 and MaxCount(1) then
		/// gives TargetCount2; -1 means the ID is not a target.
		/// </summary>
		public int IsTargetID(int id)
		{
				if (id == TargetID1) return 0;
				if (id == TargetID2) return 1;
				if (id == TargetID3) return 2;
				return -1;
		}

    public int MaxCount(int index)
		{
            switch(index)
            {
            case 0:
                return TargetCount1;
            case 1:
                return TargetCount2;
            case 2:
                return TargetCount3;
            // Any slot outside 0 to 2, including the -1 from IsTargetID, yields a count of 0.
            default:
                return 0;
            }
		}


}


public class QuestData : DataSource
{
		private static QuestData m_instance;
		
		Dictionary<int, QuestTemplate> m_Quest;

		public static QuestData Instance ()
		{
				if (m_instance == null) {
						m_instance = new QuestData ();
				}
				return m_instance;
		}
		
		public override void Init ()
		{
				url = "media/Data/Quest_Template.csv";
				 
				 
				m_Quest = new Dictionary<int, QuestTemplate> ();
		}

		public override void Load ()
		{	
				string text = VFS.AssetBundleManager.Instance().GetText(url) ; 
	
				CSVFile mCsvFile = new CSVFile ();
				mCsvFile.LoadFromBuffer (text);
				mCsvFile.ParseHeader ();			
                mCsvFile.Serialize<int, QuestTemplate>(m_Quest);
		}

		public Dictionary<int, QuestTemplate> GetData ()
		{
				return m_Quest;
		}

		public QuestTemplate GetTemplate (int tempID)
		{
                QuestTemplate data;
				// Unknown IDs are logged and return null.
				if ( m_Quest.TryGetValue(tempID, out data)) {
						return data;
				}
				DebugManager.Instance ().Log ("QuestData.GetTemplate() 找不到模板表tempID " + tempID);
				return null;
		}
}
