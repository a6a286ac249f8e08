/*
 * Loads animation rows from a CSV, groups them by ActType, totals each group's Weight during Load,
 * then picks a file name from a group by weighted random draw. Init must run first: it creates the
 * collections and seeds the generator with 1, so the draw sequence repeats after every Init.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DataSheet;

[System.Reflection.Obfuscation(Exclude = true)]
public class RoleActTemplate
{
    public int ActType;
    public int Weight;
		public string FileName	 ;
		public float PlaySpeed   ;
		public int WrapMode    ;	 
		public int FadeTime ;			 
		public int Layer	 ;	
}


public class RoleActData : DataSource
{
    private static RoleActData m_instance;

    Dictionary<int, List<RoleActTemplate>> m_acts;
	
    Dictionary<int, int> m_totalWeight;
	
    List<RoleActTemplate> m_actList;
		
		System.Random m_random;

    public static RoleActData Instance()
    {
        if (m_instance == null)
        {
            m_instance = new RoleActData();
        }
        return m_instance;
    }

    public override void Init()
    {
        url = "media/Data/Role_Act.csv";
        m_actList = new List<RoleActTemplate>();
        m_acts = new Dictionary<int, List<RoleActTemplate>>();
        m_totalWeight = new Dictionary<int, int>();

        m_random = new System.Random(1);
    }

    public override void Load()
    {
        string text = VFS.AssetBundleManager.Instance().GetText(url);
        CSVFile mCsvFile = new CSVFile();
        mCsvFile.LoadFromBuffer(text);
        mCsvFile.ParseHeader();
        mCsvFile.Serialize(m_actList);

        foreach (RoleActTemplate temp in m_actList)
        {
            int key = temp.ActType;
            List<RoleActTemplate> list;
            m_acts.TryGetValue(key, out list);
            if (list == null)
            {
                m_acts.Add(key, new List<RoleActTemplate>());
                // The total starts at 0 with the group and grows by each row's weight below, so
                // GetRandomAct never has to re-sum.
                m_totalWeight.Add(key, 0);
            }
            m_acts[key].Add(temp);
            m_totalWeight[key] += temp.Weight;
        }
    }

    public List<RoleActTemplate> GetData()
    {
        return m_actList;
    }

    public List<RoleActTemplate> GetDataByType(int type)
    {
        List<RoleActTemplate> list;
        if (m_acts.TryGetValue(type, out list))
        {
            return list;
        }
        return null;
    }

		public string GetRandomAct(int type)
		{
				// An unknown type gives a null list, and reading Count then throws
				// NullReferenceException.
				List<RoleActTemplate> list = GetDataByType(type);
				int litCount = list.Count;
				// A single-row group returns directly without using up a random number.
				if (litCount == 1)
				{
						return list[0].FileName;
				}
				int totalWeight = m_totalWeight[type];
				// Weights 2 and 3 give a total of 5; a draw of 3 becomes 1 after the first row and
				// -2 after the second, so the second row is picked.
				int randomWeight = m_random.Next(0, totalWeight);
				for (int i = 0; i < litCount; ++i)
				{
						RoleActTemplate temp = list[i];
						randomWeight -= temp.Weight;
						if (randomWeight < 0)
						{
								return list[i].FileName;
						}
				}
				return list[litCount - 1].FileName;
		}
}
