/*
 * Loads gift templates from the Item_Gift CSV into a lookup table and turns each template into a
 * list of reward entries. GiftData is a lazily created singleton. Init sets the CSV path and
 * creates the table, then Load fetches the text through AssetBundleManager and fills the table.
 * GetTemplate reads from that table. Each GiftTemplate holds up to four type, ID and value slots,
 * which GetGiftItems turns into GiftItem objects. GiftItem classifies its type code and picks an
 * icon.
 */
using DataSheet;
using System.Collections.Generic;
using VFS;

public class GiftData	: DataSource
{
    private static GiftData instance;
    /// <summary>
    /// Null until Init runs, so Load or GetTemplate called before Init throws.
    /// </summary>
    private Dictionary<int, GiftTemplate> _tableGift;

    public GiftData()
    {
    }

    /// <summary>
    /// The constructor does nothing, so the first caller still has to call Init and then Load
    /// before looking anything up.
    /// </summary>
    public static GiftData Instance()
    {
        if (instance == null)
        {
            instance = new GiftData();
        }
        return instance;
    }

    public override void Init()
    {
        url = "media/Data/Item_Gift.csv";
        _tableGift = new Dictionary<int, GiftTemplate>();
    }

    public override void Load()
    {
        CSVFile csv = new CSVFile();
        // The text is fetched by url, which only Init sets, so Init must run first.
        csv.LoadFromBuffer(AssetBundleManager.Instance().GetText(url));
        csv.ParseHeader();
        csv.Serialize(_tableGift, null);
    }


    public  GiftTemplate GetTemplate(int tempID)
    {
        GiftTemplate  result;
        // An unknown ID is logged and gives null, so callers must check the result before using
        // it.
        if (_tableGift.TryGetValue(tempID, out result))
        {
            return result;
        }
        
        DebugManager.Instance().Log("GiftData.GetTemplate() 找不到模板表tempID " + tempID);
        
        return null;
    }
}

[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class GiftTemplate
{
    public int GiftID = 0;
    public int Type1 = 0;
    public int ID1 = 0;
    public int Value1 = 0;
    public int Type2 = 0;
    public int ID2 = 0;
    public int Value2 = 0;
    public int Type3 = 0;
    public int ID3 = 0;
    public int Value3 = 0;
    public int Type4 = 0;
    public int ID4 = 0;
    public int Value4 = 0;

    /// <summary>
    /// Exposes GiftID under the name key; it is read-only and always follows GiftID.
    /// </summary>
    public int key { get { return GiftID; } }

    /// <summary>
    /// Filled on the first GetGiftItems call and never rebuilt, so changes to the slot fields after
    /// that call do not show in the list.
    /// </summary>
    private List<GiftItem> _listGifts;

    /// <summary>
    /// Built once and cached. Slots with type 0 are skipped, so the list has between 0 and 4
    /// entries.
    /// </summary>
    public List<GiftItem> GetGiftItems()
    {
        if (_listGifts != null)
            return _listGifts;
        _listGifts = new List<GiftItem>();

        if (Type1 != 0)
            _listGifts.Add(new GiftItem(Type1,ID1,Value1));
        if (Type2 != 0)
            _listGifts.Add(new GiftItem(Type2, ID2, Value2));
        if (Type3 != 0)
            _listGifts.Add(new GiftItem(Type3, ID3, Value3));
        if (Type4 != 0)
            _listGifts.Add(new GiftItem(Type4, ID4, Value4));
        return _listGifts;
    }
}

/// <summary>
/// Type codes: 1 money, 2 smoney, 3 item, 4 role, 5 pet.
/// </summary>
public class GiftItem
{
    public int m_type;
    public int m_id;
    public int m_count;

    public GiftItem(int t,int i,int c)
    {
        m_type = t;
        m_id = i;
        m_count = c;
    }

    public bool IsItem()
    {
        return m_type == ItemData.ItemTypeProp;
    }

    public bool IsMoney()
    {
        return m_type == ItemData.ItemTypeMoney;
    }

    public bool IsSmoney()
    {
        return m_type == ItemData.ItemTypeSmoney;
    }

    public bool IsRole()
    {
        // Role and pet are checked against the literal codes 4 and 5, while the other checks use
        // ItemData constants.
        return m_type == 4;
    }

    public bool IsPet()
    {
        return m_type == 5;
    }
	/// <summary>
	/// Currencies use fixed icons and items take the icon from their template. Other types get an
	/// empty string. An item ID missing from the table gives a null template here and throws.
	/// </summary>
	public string GetIcon()
	{
		switch (m_type) 
		{
		case ItemData.ItemTypeMoney:
			return GlobalStringData.Instance().IconDx[0];
		case ItemData.ItemTypeSmoney:
			return GlobalStringData.Instance().IconDx[1];
		case ItemData.ItemTypeProp:
			ItemTemplate itemTem = ItemData.Instance().GetTemplate (m_id);
			return itemTem.Icon;
		default:
			return string.Empty;
		}
	}
}
