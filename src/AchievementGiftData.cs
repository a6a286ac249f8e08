using System.Collections.Generic;
using DataSheet;
using VFS;
using UnityEngine;

/// <summary>
/// Loads the achievement gift table into a list; rows are looked up by list position, not by
/// AchievementValue.
/// </summary>
public class AchievementGiftData : DataSource
{
	private static AchievementGiftData _instance = null;
	/// <summary>
	/// Lazily created singleton; not thread-safe, so the first call should happen on the main
	/// thread.
	/// </summary>
	static public AchievementGiftData Instance()
	{
		if( _instance == null )
		{
			_instance = new AchievementGiftData();
		}
		
		return _instance;
	}
	
	private List<AchievementGiftTemp> _akTemp = null;
	/// <summary>
	/// Init must run before Load, since Load fills the list created here and reads url set here.
	/// </summary>
	public override void Init()
	{
		url = "media/Data/Achievement_Gift.csv";
		
		_akTemp = new List<AchievementGiftTemp>();
	}
	public override void Load()
	{
		CSVFile csv = new CSVFile();
		// Rows are appended in file order, so a template's index is its row position in the CSV.
		csv.LoadFromBuffer( AssetBundleManager.Instance().GetText(url) );
		csv.ParseHeader();
		csv.Serialize( _akTemp );
	}
	public List<AchievementGiftTemp> GetData()
	{
		return _akTemp;
	}
	public AchievementGiftTemp GetTemplate(int iId)
	{		
		// Any index outside 0..Count-1 logs and returns null, so callers must handle null.
		if( _akTemp.Count > iId && iId>=0 )
			return _akTemp[iId];

		DebugManager.Instance().Log( "AchievementGiftData.GetTemplate() 找不到模板表value " + iId );
		
		return null;
	}
	

}

[System.Reflection.Obfuscation(Exclude = true)]
public class AchievementGiftTemp
{
	/// <summary>
	/// The key property exposes this field, but GetTemplate ignores it and indexes by position.
	/// </summary>
	public int AchievementValue;
	public int GiftID;

	public int key
	{
		get { return AchievementValue; }
	}
}

[System.Reflection.Obfuscation(Exclude = true)]
public class AchievementTemplate
{
	/// <summary>
	/// id
	/// </summary>
	public int AchievementID;	

	/// <summary>
	/// 条件查找类型
	/// </summary>
	public int ConditionType;	

	/// <summary>
	/// 条件值
	/// </summary>
	public int ConditionValue;
	

	/// <summary>
	/// 奖励类型
	/// </summary>
	public int RewardType;	

	/// <summary>
	/// 奖励对应ID
	/// </summary>
	public int RewardID;	

	/// <summary>
	/// 奖励值
	/// </summary>
	public int RewardValue;	

	/// <summary>
	/// 条件描述
	/// </summary>
	public string ConditionDisc;

	/// <summary>
	/// 奖励描述
	/// </summary>
	public string RewardDisc;

	/// <summary>
	/// 是否记数在条件
	/// </summary>
	public int IsCountCondition;

	public int key
	{
		get { return AchievementID; }
	}


	/// <summary>
	/// 条件是否显示数量为 1 显示数量
	/// </summary>
	/// <returns><c>true</c>, if able was conditioned, <c>false</c> otherwise.</returns>
	public bool ConditionShowAble()
	{
		// Only the exact value 1 shows the count; 0, 2 or any other value hides it.
		return IsCountCondition == 1;
	}

	/// <summary>
	/// 奖励数量是否显示 1显示
	/// </summary>
	/// <returns><c>true</c>, if able was rewarded, <c>false</c> otherwise.</returns>
	public bool RewardShowAble()
	{
		// Reward count shows only when RewardType is 1, regardless of RewardValue.
		return RewardType == 1;
	}
}
