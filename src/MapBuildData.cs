/*
 * Loads map building rows from a CSV into an int-keyed dictionary and serves lookups by that key;
 * each row holds a StartID, EndID and GroupID. Init must run first to set the path and create the
 * dictionary that Load fills.
 */
using UnityEngine;
using System.Collections.Generic;
using DataSheet;

[System.Reflection.Obfuscation(Exclude = true)]
public class MapBuildTemplate
{
    /// <summary>
    /// key exposes StartID as the row's int key.
    /// </summary>
    public int key
    {
        get { return StartID; }
    }

		public int StartID;
		public int EndID ;
		public int GroupID ;  

	
}


public class MapBuildData : DataSource
{
		private static MapBuildData m_instance;
		
		Dictionary<int, MapBuildTemplate> m_MapResource;

		public static MapBuildData Instance ()
		{
				if (m_instance == null) {
						m_instance = new MapBuildData ();
				}
				return m_instance;
		}
		
		public override void Init ()
		{
				url = "media/Data/Map_Building.csv";
			 
			
				m_MapResource = new  Dictionary<int, MapBuildTemplate> ();
		}

		public override void Load ()
		{	

				string text = VFS.AssetBundleManager.Instance().GetText(url) ; 
	 					
				CSVFile mCsvFile = new CSVFile ();
				mCsvFile.LoadFromBuffer (text);
				mCsvFile.ParseHeader ();			
                mCsvFile.Serialize<int, MapBuildTemplate>(m_MapResource);
		}

		public Dictionary<int, MapBuildTemplate> GetData ()
		{
				return m_MapResource;
		}

		public MapBuildTemplate GetTemplate (int id)
		{
                MapBuildTemplate data;
				// Unknown ids return null rather than throwing.
				if ( m_MapResource.TryGetValue(id, out data)) {
						return data;
				}
				return null;
		}

		 
}
