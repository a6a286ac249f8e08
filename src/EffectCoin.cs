/*
 * Coin pickup that, while armed, is pulled toward the player under the magnet buff and grows under
 * the double buff. On contact it reports gold to PlayLogic and plays collect feedback. A reused
 * magic box coin keeps its enlarged scale, so ResetScale must restore it.
 */
using UnityEngine;

public class EffectCoin : EffectBase {
    /// <summary>
    /// Scale applied to all three axes; it grows by 0.1 per frame under the double buff and returns
    /// to 1 in ResetScale.
    /// </summary>
    float localScale = 1.0f;
	// Use this for initialization
	void Start () {
 
	}

    //重置magicbox金币体积，一定要调用！！！
    public void ResetScale()
    {
        localScale = 1.0f;
        Vector3 changedScale = this.transform.localScale;
        changedScale.x = changedScale.y = changedScale.z = localScale;
        this.transform.localScale = changedScale;
    }

	// Update is called once per frame
	void Update () {
	    if (working)
	    {
	        if (PlayLogic.Instance().IsBuffWorking(GameDef.TYPE_MAGNETISM_EFFECT))
	        {
	            float distance = GlobalValueData.Instance().distanceOfAutoCollection;
                if (effectObstacle && effectObstacle.distance <= distance)
                {
                    // The Lerp factor is (threshold - distance) / threshold: with a threshold of
                    // 10 and a distance of 4, the coin moves 60% of the way to the player this
                    // frame, and at distance 0 it lands on the player.
                    this.transform.position = Vector3.Lerp(this.transform.position, PlayerController.Instance().GetTransform().position,
                                                 (distance - effectObstacle.distance) / distance);
                }
	        }

            if (PlayLogic.Instance().IsBuffWorking(GameDef.TYPE_DOUBLE_EFFECT))
            {
                float distance = GlobalValueData.Instance().distanceOfForceCollection;
                if (effectObstacle && effectObstacle.distance <= distance)
                {
                    localScale += 0.1f;
                    // Once the counter reaches effectDoubleScale, the return skips writing the
                    // transform, so the visible scale stays at the last value below the limit.
                    if (localScale >= GlobalValueData.Instance().effectDoubleScale)
                        return;
                    Vector3 changedScale = this.transform.localScale;
                    changedScale.x = changedScale.y = changedScale.z = localScale;
                    this.transform.localScale = changedScale;
                }
            }
            
	    }
	}

    private void OnTriggerEnter(Collider other)
    {
  
        if (!working)
            return;
        if (other.gameObject.layer == effectLayer)
        {
            PlayLogic.Instance().OnOtherTrigger(GameDef.TYPE_CONTROL_GOLD, effectValue1, this);
            PlayHitAction();
            working = false;
        }
    }

    public override void PlayHitAction()
    {
        base.PlayHitAction();
        if(effectObstacle!=null)
        effectObstacle.isWork = false;
        PlayerController.Instance().PlayGoldCollcection();
        AudioManager.instance.PlayGoldCollect();
    }
}
