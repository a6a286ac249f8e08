/*
 * Magnet pickup: an armed contact starts the magnetism buff for effectTime, which coins and magic
 * boxes check each frame to pull themselves toward the player. It then disarms and turns off its
 * Obstacle.
 */
using UnityEngine;

public class EffectMagnet : EffectBase {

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
            PlayLogic.Instance().OnBuffTrigger(GameDef.TYPE_MAGNETISM_EFFECT, effectTime, 0, string.Empty);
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
    }
}
