/*
 * NPC obstacle: an armed contact reports to PlayLogic with effectValue1 and itself, then disarms;
 * its own PlayHitAction is not called here. When invoked, PlayHitAction plays the fly-away clip if
 * there is one, flags the Obstacle as flying away and plays the NPC sound. A coroutine then stops
 * the Obstacle after one second.
 */
using UnityEngine;
using System.Collections;

public class EffectNpc : EffectBase {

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
            PlayLogic.Instance().OnOtherTrigger(GameDef.TYPE_NPC_EFFECT, effectValue1,this);
            working = false;

        }
    }
    public override void PlayHitAction()
    {
        base.PlayHitAction();
        Animation anim = this.gameObject.GetComponentInChildren<Animation>();
        if (anim != null && anim[GameDef.ANIM_OBSTACLE_FLY] != null)
        {
            anim.Play(GameDef.ANIM_OBSTACLE_FLY);
        }
        effectObstacle.isFlyAway=true;
        AudioManager.instance.PlayAudio(GameDef.AUDIO_OBSTACLE_NPC);
        StartCoroutine(SetWorkAfterSeconds(1.0f));//1s后设置不在工作
    }
    IEnumerator SetWorkAfterSeconds(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        if (effectObstacle != null)
            effectObstacle.isWork = false;
    }
}
