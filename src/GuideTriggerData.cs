/*
 * Holds the guide trigger table as a lazily created singleton keyed by template ID. Init sets the
 * asset url and an empty dictionary, and Load parses the text that AssetBundleManager already
 * holds for that url. Init must run before Load and the lookups.
 */
using System;
using System.Collections.Generic;
using DataSheet;
using VFS;
public class GuideTriggerData : DataSource 
{
	private static GuideTriggerData instance = null;
	private Dictionary<int, GuideTriggerTemplate> _data;

	public GuideTriggerData()
	{
	}

	public static GuideTriggerData Instance()
	{
		if(instance == null)
		{
			instance = new GuideTriggerData();
		}
		return instance;
	}

	public override void Init()
	{
		url= "media/Data/Guide_TriggerData.csv";
		_data = new Dictionary<int, GuideTriggerTemplate>();
	}

	public override void Load()
	{
		String text = AssetBundleManager.Instance().GetText(url);
		
		CSVFile file = new CSVFile();
		file.LoadFromBuffer(text);
		file.ParseHeader();
		// Keys come from GuideTriggerTemplate.key, so a repeated ID keeps the last row.
		file.Serialize<int, GuideTriggerTemplate>(_data);
	}
	
	public GuideTriggerTemplate GetTemplate(int tempID)
	{
		GuideTriggerTemplate template;
		if (_data.TryGetValue(tempID, out template))
			return template;
		
		DebugManager.Instance().Log("GuideTriggerData.GetTemplate() 找不到模板表tempID " + tempID);
		return null;
	}

	/// <summary>
	/// Scans every template, comparing OnCondition or OffCondition as isOn selects; returns an
	/// empty list when none match.
	/// </summary>
	public List<GuideTriggerTemplate> GetConditionTemps(int condition, bool isOn)
	{
		List<GuideTriggerTemplate> temps = new List<GuideTriggerTemplate>();
		foreach (var temp in _data)
		{
			int c;
			if (isOn)
				c = temp.Value.OnCondition;
			else
				c = temp.Value.OffCondition;

			if (c == condition)
			{
				temps.Add(temp.Value);
			}
		}

		return temps;
	}

}
