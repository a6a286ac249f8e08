/*
 * Double-effect pickup: an armed contact reports effectValue1 to PlayLogic, starts the double buff
 * for effectTime and disarms the pickup.
 */
using UnityEngine;

public class EffectDouble : EffectBase {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void OnTriggerEnter(Collider other)
    {
  
        if (!working)
            return;
        if (other.gameObject.layer == this.effectLayer)
        {
            PlayLogic.Instance().OnOtherTrigger(GameDef.TYPE_DOUBLE_EFFECT, effectValue1);
            PlayLogic.Instance().OnBuffTrigger(GameDef.TYPE_DOUBLE_EFFECT, effectTime, 0, string.Empty);
            working = false;
            PlayHitAction();
        }
    }

    public override void PlayHitAction()
    {
        base.PlayHitAction();
        // Looks the Obstacle up again instead of using the cached one, and skips it when there is
        // none.
        Obstacle temp = this.gameObject.GetComponent<Obstacle>();
        if (temp != null)
            temp.isWork = false;
    }
}
