/*
 * Spring obstacle: an armed contact reports a jump obstacle with effectValue1 to PlayLogic and
 * disarms. PlayHitAction then plays the spring animation and logs the hit.
 */
using UnityEngine;
using LitJson;

public class EffectJump : EffectBase {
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
    
            PlayLogic.Instance().OnOtherTrigger(GameDef.TYPE_JUMP_OBSTACLE, effectValue1,this);
            working = false;
            PlayHitAction();
        }
    }

    public override void PlayHitAction()
    {
        base.PlayHitAction();
        // The search includes children, and the clip indexer check skips playing when the clip is
        // absent.
        Animation anim = this.gameObject.GetComponentInChildren<Animation>();
        if (anim != null && anim[GameDef.ANIM_OBSTACLE_JUMP] != null)
        {
            Debug.Log("播放弹簧动作");
            anim.Play(GameDef.ANIM_OBSTACLE_JUMP);
        }
        DebugManager.Instance().Log("弹跳器被踩表现");
    }
}
