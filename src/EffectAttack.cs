/*
 * On the first trigger entry by a player-layer collider while working, reports this effect and
 * effectValue1 to PlayLogic, then stops working, so it fires once.
 */
using UnityEngine;

public class EffectAttack : EffectBase {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other)
	{
		if(!working)
			return;

		if(other.gameObject.layer == CommonLogic.LAYER_PLAYER)
		{
			PlayLogic.Instance().OnOtherTrigger((int)GlobalV.OtherTriggerType.OTT_Effect,effectValue1, this);
			working = false;
		}
	}
}
