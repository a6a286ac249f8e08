using UnityEngine;

/// <summary>
/// Immunity pickup: an armed contact starts the immune buff for effectTime with no extra value or
/// resource. It then disarms, and PlayHitAction turns its Obstacle off if there is one.
/// </summary>
public class EffectImmune : EffectBase {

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
            PlayLogic.Instance().OnBuffTrigger(GameDef.TYPE_IMMMUNE_EFFECT, effectTime, 0, string.Empty);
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
