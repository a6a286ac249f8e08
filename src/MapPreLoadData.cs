/*
 * Loads preload resource rows from a CSV and indexes them in one pass: grouped by the Type column,
 * and into two flat lists of rows flagged PreLoad 1 and StartLoad 1. A row can sit in both flag
 * lists and in its type group at once. Init must run before Load, because it creates every
 * collection that Load fills.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DataSheet;

[System.Reflection.Obfuscation(Exclude = true)]
public class MapPreLoadTemplate
{
		public int PreLoad;
		public string Resource ;
		public int Count ;
		public int Type  ;  // 类型  1管子 2建筑 3地形  4商店
		public int StartLoad;


}


public class MapPreLoadData : DataSource
{
		private static MapPreLoadData m_instance;
		System.Random m_random;
		
		List<MapPreLoadTemplate> m_preLoad;

		Dictionary<int, List<MapPreLoadTemplate>> m_resource;
		/// <summary>
		/// Holds the rows whose PreLoad column is 1; GetStartLoad returns this list.
		/// </summary>
		List<MapPreLoadTemplate> m_instancePreLoadList;

		/// <summary>
		/// Holds the rows whose StartLoad column is 1; GetPreLoadData returns this list.
		/// </summary>
		List<MapPreLoadTemplate> m_startLoadList;

		public static MapPreLoadData Instance ()
		{
				if (m_instance == null) {
						m_instance = new MapPreLoadData ();
				}
				return m_instance;
		}
		
		public override void Init ()
		{
				url = "media/Data/Public_PreLoad.csv";
				m_preLoad = new  List<MapPreLoadTemplate> ();
				m_resource = new Dictionary<int, List<MapPreLoadTemplate>>();

        m_instancePreLoadList = new List<MapPreLoadTemplate>();
        m_startLoadList = new List<MapPreLoadTemplate>();

        // A fixed seed of 1 repeats the same sequence after every Init until SetRandomSeed
        // replaces the generator.
        m_random = new System.Random(1);
		}

        public void SetRandomSeed(int seed)
        {
            m_random = new System.Random(seed);
        }

		public override void Load ()
		{	

				string text = VFS.AssetBundleManager.Instance().GetText(url) ; 
	 					
				CSVFile mCsvFile = new CSVFile ();
				mCsvFile.LoadFromBuffer (text);
				mCsvFile.ParseHeader ();				
				mCsvFile.Serialize (m_preLoad);

				foreach (MapPreLoadTemplate temp in m_preLoad) {
						int key = temp.Type ;
						List<MapPreLoadTemplate> list;
						// When the type is missing, TryGetValue leaves list null, which marks the
						// first row of that type.
						m_resource.TryGetValue (key, out list);
						if (list == null) {
								m_resource.Add (key, new List<MapPreLoadTemplate> ());
						}
						m_resource [key].Add (temp);

						 
						if (temp.PreLoad == 1) {
								m_instancePreLoadList.Add(temp);
						}

						if (temp.StartLoad == 1) {
								m_startLoadList.Add(temp);
						}
				}
		}

		public List<MapPreLoadTemplate> GetData ()
		{
				return m_preLoad;
		}

		/// <summary>
		/// Looks up by the Type column, not a group ID; unknown values return null.
		/// </summary>
		public List<MapPreLoadTemplate> GetDataByGroup (int groupid)
		{
				List<MapPreLoadTemplate> list;
				bool ret = m_resource.TryGetValue (groupid, out list);
				if (ret)
						return list;
				return null;
		}

    /// <summary>
    /// Rows with StartLoad 1, which a run loads and pools before it starts; GetStartLoad returns
    /// the rows with PreLoad 1, which the login screen loads.
    /// </summary>
    public List<MapPreLoadTemplate> GetPreLoadData()
    {
        return m_startLoadList;
    }

    public List<MapPreLoadTemplate> GetStartLoad()
    {
        return m_instancePreLoadList;
    }
}
