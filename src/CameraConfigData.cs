/*
 * Holds the camera pose table as one shared instance: Init sets the CSV path and an empty
 * dictionary, Load parses that text through CSVFile into the dictionary, and GetTemplate looks up
 * a pose by id. Init must run before Load, since the dictionary is null until then.
 */
using System.Collections.Generic;
using System.Reflection;
using DataSheet;
using VFS;

/// <summary>
/// Camera poses keyed by ID.
/// </summary>
public class CameraConfigData : DataSource
{
    private static CameraConfigData _instance = null;
    static public CameraConfigData Instance()
    {
        if (_instance == null)
        {
            _instance = new CameraConfigData();
        }

        return _instance;
    }

    /// <summary>
    /// Null until Init; Load fills it and GetData returns this same instance, so any caller that
    /// edits the result changes the shared table.
    /// </summary>
    private Dictionary<int, CameraConfigTemplate> m_temp;

    public override void Init()
    {
        url = "media/Data/CameraConfig.csv";
        m_temp = new Dictionary<int, CameraConfigTemplate>();
    }

    public override void Load()
    {
        CSVFile csv = new CSVFile();
        csv.LoadFromBuffer(AssetBundleManager.Instance().GetText(url));
        csv.ParseHeader();
        csv.Serialize(m_temp);
    }

    public Dictionary<int, CameraConfigTemplate> GetData()
    {
        return m_temp;
    }

    /// <summary>
    /// Returns null with no log when the id has no row, unlike the other tables.
    /// </summary>
    public CameraConfigTemplate GetTemplate(int id)
    {
        CameraConfigTemplate temp;
        if (m_temp.TryGetValue(id, out temp))
        {
            return temp;
        }
        return null;
    }
}

[Obfuscation(Exclude = true)]
public class CameraConfigTemplate
{
    /// <summary>
    /// id
    /// </summary>
    public int ID;

    public float PositionX;
    public float PositionY;
    public float PositionZ;
    public float RotationX;
    public float RotationY;
    public float RotationZ;

    /// <summary>
    /// Read-only lookup key, equal to ID.
    /// </summary>
    public int key
    {
        get { return ID; }
    }
}
