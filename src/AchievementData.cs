/*
 * Loads achievement templates from a CSV text asset into a dictionary keyed by an int id, and
 * answers lookups from it. Access goes through a lazily created single instance. Init must run
 * before Load: Init sets the asset path and creates the empty dictionary, Load parses the file
 * into it, and GetData, GetTemplate and GetTemplateByCondition all read that same dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using DataSheet;

public class AchievementData : DataSource
{
    
    static AchievementData _instance;
    
    //模板数据
    private Dictionary<int, AchievementTemplate> _dataDic;
    
    public static AchievementData Instance(){
        if (_instance == null) {
            _instance = new AchievementData();
        }
        return _instance;
    }
    
    public override void Init ()
    {
        url = "media/Data/Achievement_Template.csv";
        _dataDic = new Dictionary<int, AchievementTemplate>();
    }
    
    public override void Load ()
    {
        CSVFile _tempConfigFile = new CSVFile();
        _tempConfigFile.LoadFromBuffer(VFS.AssetBundleManager.Instance().GetText(url));
        _tempConfigFile.ParseHeader();
        // Fills _dataDic in place. This relies on Init having created it; before Init, _dataDic is
        // null.
        _tempConfigFile.Serialize<int, AchievementTemplate>(_dataDic, null);
    }
    
    public Dictionary<int, AchievementTemplate> GetData(){
        return _dataDic;
    }
    
    public AchievementTemplate GetTemplate(int id){
        AchievementTemplate temp;
        if(_dataDic.TryGetValue(id, out temp)){
            return temp;
        }
        else{
            // A missing id is logged and returned as null, so callers must check the result.
            DebugManager.Instance().Log("AchievementData.GetTemplate() 找不到模板表tempID " + id);
            return null;
        }
    }
    
    /// <summary>
    /// Scans every template with a linear search. It returns a new list, which is empty when no
    /// ConditionType matches, and its order follows the dictionary's enumeration.
    /// </summary>
    public List<AchievementTemplate> GetTemplateByCondition(int type) {
        List<AchievementTemplate> resultList = new List<AchievementTemplate>();
        foreach (KeyValuePair<int,AchievementTemplate> item in _dataDic) {
            if(item.Value.ConditionType == type){
                resultList.Add(item.Value);
            }
        }
        return resultList;
    }
}
