/*
 * Magic box pickup that is pulled toward the player under the magnet buff, using the same Lerp as
 * a coin. On armed contact it reports effectValue1 to PlayLogic, stops its Obstacle and plays its
 * own sound.
 */
using UnityEngine;

public class EffectMagicBox : EffectBase {

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	    if (working&&PlayLogic.Instance().IsBuffWorking(GameDef.TYPE_MAGNETISM_EFFECT))
	    {
            // Unlike the hit path, this lookup has no null check, so the box needs an Obstacle
            // component while the magnet buff is active.
            Obstacle temp = this.gameObject.GetComponent<Obstacle>();
            float distance = GlobalValueData.Instance().distanceOfAutoCollection;
            if (temp.distance <= distance)
            {
                this.transform.position = Vector3.Lerp(this.transform.position, PlayerController.Instance().GetTransform().position,
                               (distance - temp.distance) / distance);
            }
	    }
	}

    private void OnTriggerEnter(Collider other)
    {
        if (!working)
            return;
        if (other.gameObject.layer == effectLayer)
        {
            PlayLogic.Instance().OnOtherTrigger(GameDef.TYPE_CONTROL_MAGIC, effectValue1,this);
            PlayHitAction();
            working = false;
            AudioManager.instance.PlayAudio(GameDef.AUDIO_OBSTACLE_MAGICBOX);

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
