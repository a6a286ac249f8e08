/*
 * On each player entry, without checking working, calls SetCloseFloor(false) on the player
 * controller.
 */
using UnityEngine;

public class EffectEnterScene : EffectBase {

    public EffectEnterScene()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == effectLayer)
        {
            PlayerController.Instance().SetCloseFloor(false);
        }
    }
}
