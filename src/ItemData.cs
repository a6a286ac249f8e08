/*
 * Lazily created singleton that reads the item template sheet into a map keyed by item id, then
 * answers lookups by id, by map slot and by shop page. Init must run before Load, since it sets
 * the sheet path and creates the empty map that Load fills and every lookup reads.
 */
using System;
using System.Collections.Generic;
using DataSheet;
using VFS;
using UnityEngine;

public class ItemData : DataSource
{
    public const int ItemTypeMoney = 1;
    public const int ItemTypeSmoney = 2;
    public const int ItemTypeProp = 3;
    public const int ItemMaxCount = 10;
    private static ItemData instance;
    private Dictionary<int, ItemTemplate> itemData;
    public ItemData()
	{
    }
    public static ItemData Instance()
	{
        if (instance == null)
		{
            instance = new ItemData();
        }
        return instance;
    }
    public override void Init()
    {
        url = "media/Data/Item_Template.csv";
        itemData = new Dictionary<int, ItemTemplate>();
    }
    public override void Load()
    {
        CSVFile csv = new CSVFile();
        // The sheet text comes from the asset bundle manager by the path set in Init.
        csv.LoadFromBuffer(AssetBundleManager.Instance().GetText(url));
        csv.ParseHeader();
        csv.Serialize(itemData, null);
    }
    public Dictionary<int, ItemTemplate> GetData()
    {
        return itemData;
    }
    public ItemTemplate GetTemplate(int tempID)
    {
        ItemTemplate result;
        if (itemData.TryGetValue(tempID, out result))
        {
            return result;
        }
        // An unknown id is logged and gives null.
        DebugManager.Instance().Log("ItemData.GetTemplate() 找不到模板表tempID " + tempID);
        return null;
    }

    //根据地图槽去查找对应Item数据
    public ItemTemplate GetTemplateByMapSlot(int mapSlot)
    {
        // This is a linear scan. If several rows share a map slot, whichever the dictionary
        // enumerates first wins.
        foreach (KeyValuePair<int, ItemTemplate> item in itemData)
        {
            if (item.Value.MapSlot == mapSlot)
                return item.Value;
        }
        return null;
    }

    /// <summary>
    /// Clears outList first. Items need a positive ShopSlot and a ShopID equal to shopID; the
    /// result is sorted by CComparer.
    /// </summary>
    public void GetMallItem(ref List<ItemTemplate> outList, int shopID)
    {
        outList.Clear();
        foreach (KeyValuePair<int, ItemTemplate> item in itemData)
        {
            // A ShopSlot of zero or less keeps an item out of every shop page.
            if (item.Value.ShopSlot > 0 && item.Value.ShopID == shopID)
                outList.Add(item.Value);
        }
        outList.Sort(new CComparer());
    }
}
