/*
 * Fly pickup: an armed contact starts the fly buff through PlayLogic with effectTime,
 * effectValue1, resource and effectValue2. It then disarms and turns off its Obstacle in
 * PlayHitAction.
 */
using UnityEngine;

public class EffectFly : EffectBase {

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
        if (other.gameObject.layer== effectLayer)
        {
            PlayLogic.Instance().OnBuffTrigger(GameDef.TYPE_FLY_EFFECT, effectTime, effectValue1, resource, effectValue2);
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
