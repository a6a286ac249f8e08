/*
 * Kills the player with a drop death on contact; it ignores working, so it fires on every entry.
 */
using UnityEngine;

public class EffectDeathArea : EffectBase {

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == effectLayer)
        {
            Debug.Log("死亡");
            PlayLogic.Instance().Dead(DeadType.type_drop);
        }
    }
}
