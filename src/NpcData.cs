/*
 * Loads NPC templates from the NPC_Template CSV into a dictionary that can be read by ID, by an
 * NpcType value, or as a whole. NpcData is a lazily created singleton. Init sets the path and
 * creates the dictionary, and then Load fills it.
 */
using System.Collections.Generic;
using DataSheet;
using VFS;

public class NpcData:DataSource
{
    private static NpcData instance;
    private Dictionary<int, NpcTemplate> m_dict;

    public NpcData()
	{
    }

    /// <summary>
    /// Created lazily; Init must run before Load or GetTemplate, because it creates the dictionary.
    /// </summary>
    public static NpcData Instance()
	{
        if (instance == null)
		{
            instance = new NpcData();
        }
        return instance;
    }

    public override void Init()
    {
        url = "media/Data/NPC_Template.csv";
        m_dict = new Dictionary<int, NpcTemplate>();
    }

    public override void Load()
    {
        CSVFile csv = new CSVFile();
        csv.LoadFromBuffer(AssetBundleManager.Instance().GetText(url));
        csv.ParseHeader();
        csv.Serialize(m_dict, null);
    }

    /// <summary>
    /// Returns the live internal dictionary, not a copy, so any change a caller makes alters the
    /// table for all other users.
    /// </summary>
    public Dictionary<int, NpcTemplate> GetData()
    {
        return m_dict;
    }

    public NpcTemplate GetTemplate(int ID)
	{
        NpcTemplate result;
        // An unknown ID gives null with no log entry, so callers have to handle a missing template
        // themselves.
        if (m_dict.TryGetValue(ID, out result))
		{
            return result;
        }
        return null;
    }

    /// <summary>
    /// Relies on NpcType values being equal to NPC template IDs.
    /// </summary>
    public NpcTemplate GetTemplateByItemType(NpcType type)
	{
        return GetTemplate((int)type);
    }
}

[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class NpcTemplate
{
    public int NPCTemplateID = 0;
    public int Class = 0;
    public int EffectValue1 = 0;
    public int EffectValue2 = 0;
    public int EffectTime = 0;
    public int IsEndInvincible = 0;
    public string Resource;

    public NpcTemplate()
	{
    }

    /// <summary>
    /// Exposes NPCTemplateID under the name key; it is read-only and always follows that field.
    /// </summary>
    public int key { get { return NPCTemplateID; } }
}
