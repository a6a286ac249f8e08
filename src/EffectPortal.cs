/*
 * On every player entry, without checking working, switches the ambient to city. It also unloads
 * platforms and obstacles for the group keyed by AMBIENT_TYPE_OCEAN.
 */
using UnityEngine;

public class EffectPortal : EffectBase {

    public EffectPortal()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == effectLayer)
        {
            DisplayManager.Instance().SwitchScene(GameDef.AMBIENT_TYPE_CITY);
            Debug.Log("传送门");

            PlatformManager.Instance().UnloadSence(MapPreLoadData.Instance().GetDataByGroup(GameDef.AMBIENT_TYPE_OCEAN));
            ObstacleManager.Instance().UnloadSence(MapPreLoadData.Instance().GetDataByGroup(GameDef.AMBIENT_TYPE_OCEAN));
        }
    }
}
