/*
 * Loads map segment rows from a CSV, groups them by GroupID, and picks a segment from a group by
 * weighted random draw, optionally counting only rows of one MapType. The template's tests
 * classify a row as a boss, jump, sister or pig map. Init must run before Load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DataSheet;


[System.Reflection.Obfuscation(Exclude = true)]
public class MapResourceTemplate
{
		public int GroupID;
		public int ResourceID ;
		public int MapType ; // 跳关图+2、女妖图+2、避怪物跳过的猪图+2、商店图 不体现在权重里面。
		public int Weight  ;
		public string ResourceName ;
		public int Gold;
		public int Distance ; // 长度
		public float Speed ;  //速度
		public int DistortX	;  // 扭距x
		public int DistortY ;  //扭距y
    	public int NpcID;   // npc
    	public int CameraID;   // 相机

    // 是否是Boss地图
    public bool IsBossMap()
    {
        // Boss map means the boss map type with no NPC.
        return MapType == GameDef.GAME_TYPE_BOSS && NpcID == 0;
    }

    /// <summary>
    /// True for any of the jump, sister or pig types; boss maps are not included.
    /// </summary>
    public bool IsQuestMap()
    {
        return IsJump() || IsSister() || IsPig();
    }

    public bool IsSister()
    {
        return MapType == GameDef.MAP_TYPE_SISTER;
    }

    public bool IsJump()
    {
        return MapType == GameDef.MAP_TYPE_JUMP;
    }

    public bool IsPig()
    {
        return MapType == GameDef.MAP_TYPE_PIG;
    }
}


public class MapResourceData : DataSource
{
		private static MapResourceData m_shInstance;
		System.Random m_random;
		List<MapResourceTemplate> m_resource;

		Dictionary<int, List<MapResourceTemplate>> m_groupResource;

		public static MapResourceData Instance ()
		{
				if (m_shInstance == null) {
						m_shInstance = new MapResourceData ();
				}
				return m_shInstance;
		}
		
		public override void Init ()
		{
				url = "media/Data/Map_Resource.csv";
				m_resource = new  List<MapResourceTemplate> ();
		
				m_groupResource = new Dictionary<int, List<MapResourceTemplate>>();

				InitRandom();
		}

		void InitRandom()
		{
				m_random = new System.Random(DateTime.Now.Second);
		}

		public override void Load ()
		{			
				string text = VFS.AssetBundleManager.Instance().GetText(url) ; 		
				CSVFile mCsvFile = new CSVFile ();
				mCsvFile.LoadFromBuffer (text);
				mCsvFile.ParseHeader ();				
				mCsvFile.Serialize (m_resource);

				foreach (MapResourceTemplate temp in m_resource) {
						int key = temp.GroupID;
						List<MapResourceTemplate> list;
						m_groupResource.TryGetValue (key, out list);
						if (list == null) {
								m_groupResource.Add (key, new List<MapResourceTemplate> ());
						}
				
						m_groupResource [key].Add (temp);

				}
		
		}

		public List<MapResourceTemplate> GetData ()
		{
				return m_resource;
		}

		public List<MapResourceTemplate> GetDataByGroup (int groupid)
		{
				// The indexer throws KeyNotFoundException for an unknown group, and
				// GetRandomResource passes that on.
				return m_groupResource[groupid];
		}

		/// <summary>
		/// Sums the eligible weights, draws below that total, then subtracts weights in list order
		/// until the value drops below zero. With weights 3, 5 and 2 and a draw of 6, the steps are
		/// 6-3=3 and 3-5=-2, so the second row wins. With maptype above 0, rows of other types
		/// neither add to the total nor reduce the draw.
		/// </summary>
		public MapResourceTemplate GetRandomResource (int groupid, int maptype = 0)
		{
				List<MapResourceTemplate> list = GetDataByGroup (groupid);
				int totalWeight = 0;
				for (int i = 0; i < list.Count; ++i) {
						MapResourceTemplate temp = list [i];
						if (maptype > 0) {
								if (temp.MapType == maptype) {
										totalWeight += temp.Weight;
								}
						} else {
								totalWeight += temp.Weight;
						}
				}

				int randomValue = m_random.Next (0, totalWeight);
				for (int i = 0; i < list.Count; ++i) {
						MapResourceTemplate temp = list [i];
						if (maptype > 0) {
								if (temp.MapType == maptype) {
										randomValue -= temp.Weight;
								}
						} else {
								randomValue -= temp.Weight;
						}
						if (randomValue < 0) {
								return temp;
						}
				}

				// Reached when every eligible weight is 0: the draw is 0, no subtraction makes it
				// negative, and the group's last row is returned whatever its type.
				return list [list.Count - 1];
		}


	public List<string> GetAllResource()
	{
		List<string> result = new List<string>();
		foreach (MapResourceTemplate template in m_resource)
		{
			// Keeps each ResourceName once, in first-seen order; IndexOf makes this a linear scan
			// for each row.
			int index = result.IndexOf(template.ResourceName);
			if (index >= 0)
			{
			}
			else
			{
				result.Add(template.ResourceName);
			}
		}
		return result;
	}
}
