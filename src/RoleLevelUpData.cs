using System.Collections.Generic;
using DataSheet;
using VFS;

/// <summary>
/// Holds level-up rows for every job, both as the flat file order and grouped per job for lookup by
/// job.
/// </summary>
public class RoleLevelUpData : DataSource
{
	public const int TYPE_FOR_QUEST = 1;		// 任务升级
	public const int TYPE_FOR_MONEY = 2;		// 钻石或金币升级
	public const int TYPE_FOR_STAGE = 3;		// 关卡升级

	private static RoleLevelUpData instance = null;
	private Dictionary<int, List<RoleLevelUp>> _dic;
	private List<RoleLevelUp> _data;

	public RoleLevelUpData()
	{
	}

	public static RoleLevelUpData Instance()
	{
		if(instance == null)
		{
			instance = new RoleLevelUpData();
		}
		return instance;
	}

	public override void Init()
	{
		url= "media/Data/Role_Levelup.csv";
		_data = new List<RoleLevelUp>();
		_dic = new Dictionary<int, List<RoleLevelUp>>();
	}

	public override void Load()
	{
		// GetText returns null when the package is not loaded yet; LoadFromBuffer then ignores it,
		// ParseHeader fails and Serialize throws.
		string text = AssetBundleManager.Instance().GetText(url);

		CSVFile file = new CSVFile();
		file.LoadFromBuffer(text);
		file.ParseHeader();
		file.Serialize<RoleLevelUp>(_data);
		foreach(RoleLevelUp item in _data)
		{
			int keyItem = item.Job;
			List<RoleLevelUp> list;
			// TryGetValue leaves list null for a missing key, which is what the check below relies
			// on.
			_dic.TryGetValue(keyItem, out list);
			if(list == null)
			{
				_dic.Add(keyItem, new List<RoleLevelUp>());
			}
			_dic[keyItem].Add(item);
		}
	}

	public List<RoleLevelUp> GetData()
	{
		return _data;
	}

	/// <summary>
	/// Throws KeyNotFoundException when the table has no row for this job.
	/// </summary>
	public List<RoleLevelUp> GetDataByJob(int job)
	{
		return _dic[job];
	}

	/// <summary>
	/// Returns the first row with matching level and type, or null after logging.
	/// </summary>
	public RoleLevelUp GetRoleUpTemp(int job, int level, int type)
	{
		List<RoleLevelUp> list = GetDataByJob(job);
		for(int i = 0; i < list.Count; ++i)
		{
			var temp = list[i];
			if(temp.Level == level && temp.LevelUpType == type)
				return temp;
		}
		DebugManager.Instance().Log("RoleLevelUpData.GetRoleUpTemp() 找不到模板表，job " + job + " level" + level + " type" + type);
		return null;
	}

}
