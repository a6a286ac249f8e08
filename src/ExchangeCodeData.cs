/*
 * Loads the exchange code table into a dictionary and finds a gift row by code type, logging and
 * returning null when no row matches; Init must run before Load or GetTemplate, as the dictionary
 * is null until then.
 */
using System.Collections.Generic;
using System.Reflection;
using DataSheet;
using VFS;


[Obfuscation(Exclude = true)]
public class ExchangeCodeTemplate
{
	public int CodeType;
	public int GiftID;

	/// <summary>
	/// Lookup key of the row, equal to CodeType.
	/// </summary>
	public int key
	{
		get { return CodeType; }
	}
}

public class ExchangeCodeData : DataSource
{
	private static ExchangeCodeData _instance = null;
	static public ExchangeCodeData Instance()
	{
		if (_instance == null)
		{
			_instance = new ExchangeCodeData();
		}

		return _instance;
	}

	/// <summary>
	/// Null until Init; GetData hands out this same instance.
	/// </summary>
	private Dictionary<int, ExchangeCodeTemplate> m_temp;

	public override void Init()
	{
		url = "media/Data/ExchanegeCode_Template.csv";
		m_temp = new Dictionary<int, ExchangeCodeTemplate>();
	}

	public override void Load()
	{
		CSVFile csv = new CSVFile();
		csv.LoadFromBuffer(AssetBundleManager.Instance().GetText(url));
		csv.ParseHeader();
		csv.Serialize(m_temp);
	}

	public Dictionary<int, ExchangeCodeTemplate> GetData()
	{
		return m_temp;
	}

	public ExchangeCodeTemplate GetTemplate(int tempID)
	{
		ExchangeCodeTemplate temp;
		if (m_temp.TryGetValue(tempID, out temp))
		{
			return temp;
		}

		DebugManager.Instance().Log("ExchangeCodeData.GetTemplate() 找不到模板表tempID " + tempID);
		return null;
	}
}
