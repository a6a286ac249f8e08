/*
 * Collects the pieces of one assembled map section: terrain items, a single main track template
 * and any side tracks, plus offset, speed and template index values.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

using DataSheet;

public class MapInfo
{
    public List<MapConfigTemplate> m_baseItemList = new List<MapConfigTemplate>();//地形

    public MapConfigTemplate mapTemplate;//跑道

    public List<MapConfigTemplate> m_subPlatform = new List<MapConfigTemplate>();//副路

    public Vector3 _distanceVector;

    public float m_posX;//扭距

    public float _mapSpeed;

    public float abr;

    public int _mapIndex;//模版id

    public void AddBaseItem(MapConfigTemplate item)
    {
        // Recreates the list if a caller has set the public field to null.
        if (m_baseItemList == null) m_baseItemList = new List<MapConfigTemplate>();

        m_baseItemList.Add(item);
    }

    public void AddPlatform(MapConfigTemplate item)
    {
         
        // Assigns rather than appends, so a later call replaces the earlier track.
        mapTemplate = item;
    }

    public void AddSubPlatform(MapConfigTemplate item)
    {
        if (m_subPlatform == null) m_subPlatform = new List<MapConfigTemplate>();

        m_subPlatform.Add(item);
    }

    public bool IsGuideEndMap()
    {
        return (_mapIndex == GlobalValueData.Instance().GuideEndMapID);
    }
}
