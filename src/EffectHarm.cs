/*
 * Hazard that, on armed contact, reports a trap hit with effectValue1 to PlayLogic and disarms. If
 * it is marked run-on-top and the player is high enough, it becomes ground instead. PlayHitAction
 * plays the fly-away animation and sound and flags the Obstacle as flying away. A coroutine then
 * stops the Obstacle one second later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class EffectHarm : EffectBase {

    /// <summary>
    /// Set through SetRunOnTop; when true, a player above the height threshold takes no hit.
    /// </summary>
    bool runOnTop;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetRunOnTop(bool run)
    {
        runOnTop = run;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!working)
            return;
        if (other.gameObject.layer == effectLayer)
        {
            bool isHit = true;
            if (runOnTop)
            {
                float ColliderPosY;
                if (effectBoxCollider)
                {
                    ColliderPosY = effectGameObject.transform.position.y + effectBoxCollider.size.y;
                }
                else
                    ColliderPosY = effectGameObject.transform.position.y;
                // The threshold is 80% of the top: at y 1 with a box height of 0.5 the top is 1.5,
                // so a player at y 1.2 or above passes, and working stays true.
                if (other.gameObject.transform.position.y >= ColliderPosY * 0.8) 
                {
                    isHit = false;
                    effectGameObject.layer = GameDef.LAYER_GROUND;
                }
            }
            if (isHit)
            {
                PlayLogic.Instance().OnOtherTrigger(GameDef.TYPE_HIT_TRAP, effectValue1,this);
                working = false;
            }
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
        AudioManager.instance.PlayAudio(GameDef.AUDIO_OBSTACLE_FLY);
        effectObstacle.isFlyAway = true;
        StartCoroutine(SetWorkAfterSeconds(1.0f));//1s后设置不在工作
    }

    IEnumerator SetWorkAfterSeconds(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        if (effectObstacle != null)
            effectObstacle.isWork = false;
    }
}
