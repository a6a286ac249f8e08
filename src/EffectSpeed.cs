/*
 * Speed pickup: an armed contact starts the speed buff for effectTime, reports effectValue1 with
 * itself to PlayLogic, then disarms; it has no hit feedback.
 */
using UnityEngine;

public class EffectSpeed : EffectBase {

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
        if (other.gameObject.layer == effectLayer)
        {
            PlayLogic.Instance().OnBuffTrigger(GameDef.TYPE_SPEED_EFFECT, effectTime, 0, string.Empty);
            PlayLogic.Instance().OnOtherTrigger(GameDef.TYPE_SPEED_EFFECT, effectValue1,this);
            working = false;

        }
    }
}
