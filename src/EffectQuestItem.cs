/*
 * Quest item pickup: an armed contact reports effectValue1 and itself to PlayLogic and disarms. It
 * then stops its Obstacle and plays the same collect animation and sound as a coin.
 */
using UnityEngine;

public class EffectQuestItem : EffectBase {

    public EffectQuestItem()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        
        if (!working)
            return;
        
        if (other.gameObject.layer == effectLayer)
        {
            PlayLogic.Instance().OnOtherTrigger(GameDef.TYPE_QUEST_ITEM, effectValue1, this);
            working = false;
            PlayHitAction();
        }
    }

    public override void PlayHitAction()
    {
        base.PlayHitAction();
        Obstacle temp = this.gameObject.GetComponent<Obstacle>();
        if (temp != null)
            temp.isWork = false;
        PlayerController.Instance().PlayGoldCollcection();
        AudioManager.instance.PlayGoldCollect();
    }
}
