/*
 * Turns a JSON array into a list of MapConfigTemplate objects. Each object describes one placed
 * map object: its kind, position x y z, rotation values rx to rw, speed, lane slot, length,
 * height, and which lanes it may occupy. LitJson fills public members by name, and every call
 * parses afresh.
 */
using UnityEngine;
using System.Collections.Generic;
using DataSheet;
using LitJson;

[System.Reflection.Obfuscation(Exclude = true)]
public class MapConfigTemplate
{
    public AoIType type { get; set; }
    public bool canRunOnTop { get; set; }
    public double speed { get; set; }
    public double rx { get; set; }
    public double ry { get; set; }
    public double rz { get; set; }
    public double rw { get; set; }
    public SlotType slot { get; set; }
    public bool IsSpecial  ;
    /// <summary>
    /// The three lane flags start as true, so JSON that omits them allows every lane.
    /// </summary>
    public bool slotLeft = true;//是否可以放置在左边
    public bool slotMid = true;//是否可以放置在中间
    public bool slotRight = true;//是否可以放置在右边
    public double x { get; set; }
    public double y { get; set; }
    public double z { get; set; }
    public string resourceName { get; set; }
    public string name { get; set; }
    public int length { get; set; }
    public float height { get; set; }
    public NpcType itemType { get; set; }
}


public class MapConfigData
{
    private static MapConfigData m_shInstance;
    
    public static MapConfigData Instance()
    {
        if (m_shInstance == null)
        {
            m_shInstance = new MapConfigData();
        }
        return m_shInstance;
    }

     
    public List<MapConfigTemplate> GetConfigTemplate(string json)
    {

        // Malformed JSON makes LitJson throw.
        List<MapConfigTemplate> jsonContent = LitJson.JsonMapper.ToObject<List<MapConfigTemplate>>(json);
       
        return jsonContent;
    }

     

    
}
