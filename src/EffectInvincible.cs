using UnityEngine;

public class EffectInvincible : EffectBase {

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
            // Grants the invincible-walk buff for effectTime. No hit action runs, so isWork is
            // untouched.
            PlayLogic.Instance().OnBuffTrigger(GameDef.TYPE_INVINCIBLE_WALK_EFFECT, effectTime, 0, string.Empty);
            working = false;
        }
    }
}
