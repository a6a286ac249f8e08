/*
 * On every player entry, without checking working, switches the ambient to ocean and closes the
 * floor on the player controller. It also unloads the city group's platforms and obstacles through
 * their managers.
 */
using UnityEngine;

public class EffectLeaveScene : EffectBase {

    public EffectLeaveScene()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == effectLayer)
        {
            DisplayManager.Instance().SwitchScene(GameDef.AMBIENT_TYPE_OCEAN);
            PlayerController.Instance().SetCloseFloor(true);

            PlatformManager.Instance().UnloadSence(MapPreLoadData.Instance().GetDataByGroup(GameDef.PLATFORM_MAP_GROUP_CITY));
            ObstacleManager.Instance().UnloadSence(MapPreLoadData.Instance().GetDataByGroup(GameDef.PLATFORM_MAP_GROUP_CITY));
        }
    }
}
