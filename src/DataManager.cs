/*
 * Registers each data table's singleton in a fixed order and drives them in two passes: Init lets
 * each source set its url, which is collected for GetUrls, and LoadAll then parses each one. Init
 * has to come first, because a source's url and storage are unset until its own Init runs.
 */
using System.Collections.Generic;

public class DataManager
{
	static DataManager _instance = null;

	List<DataSource> _dataSource = new List<DataSource>();

	/// <summary>
	/// Filled in registration order by Init; calling Init twice appends every url again.
	/// </summary>
	List<string> _url = new List<string>();

	public DataManager()
	{
		_dataSource.Add(MapBuildData.Instance());
		_dataSource.Add(MapResourceData.Instance());
		_dataSource.Add(GlobalValueData.Instance()); 
		_dataSource.Add(NpcData.Instance());
		_dataSource.Add(RoleActData.Instance());
		_dataSource.Add(MapPreLoadData.Instance());
		_dataSource.Add(ItemData.Instance());
		_dataSource.Add(GlobalStringData.Instance());
		_dataSource.Add(RoleData.Instance());
		_dataSource.Add(RoleLevelUpData.Instance());
		_dataSource.Add(GiftData.Instance());
		_dataSource.Add(GuideTriggerData.Instance());
		_dataSource.Add(CameraConfigData.Instance());
		_dataSource.Add(PetData.Instance());
		_dataSource.Add(AchievementData.Instance());
		_dataSource.Add(LootData.Instance());
        _dataSource.Add(AchievementGiftData.Instance());
		_dataSource.Add(ExchangeCodeData.Instance());
		_dataSource.Add(QuestData.Instance());
	}

	static public DataManager Instance()
	{
		if( _instance == null )
			_instance = new DataManager();

		return _instance;
	}

	public void Init()
	{
		foreach (DataSource ds in _dataSource)
		{
			ds.Init();
			_url.Add(ds.url);
		}
	}

	public List<string> GetUrls()
	{
		return _url;
	}

	public void LoadAll()
	{
		foreach (DataSource ds in _dataSource)
		{
			ds.Load();
		}
	}
}

/// <summary>
/// Base for the tables; both hooks do nothing unless overridden.
/// </summary>
public class DataSource
{
	public string url;

	public virtual void Load()
	{

	}

	public virtual void Init()
	{

	}
}
