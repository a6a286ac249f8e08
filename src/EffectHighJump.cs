using UnityEngine;

public class EffectHighJump : EffectBase {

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
            // No hit action runs here, so the obstacle's isWork is left as it is.
            PlayLogic.Instance().OnBuffTrigger(GameDef.TYPE_HIGHJUMP_EFFFECT, effectTime, effectValue1, resource, effectValue2);
            working = false;
        }
    }
}
