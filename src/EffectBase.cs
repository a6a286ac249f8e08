/*
 * Base for trigger pickups and hazards. Awake caches the GameObject, its Obstacle and its
 * BoxCollider, and sets the layer that counts as the player to GameDef.LAYER_CHARACTER. Subclasses
 * use these cached references and the public working flag, effectValue1, effectValue2, effectTime
 * and resource. Each subclass reacts in its own OnTriggerEnter and overrides PlayHitAction for hit
 * feedback. The working flag arms an effect, and handlers clear it after firing so an armed effect
 * fires once.
 */
using UnityEngine;
using LitJson;


public class EffectBase : MonoBehaviour
{
    public const int TYPE_IS_HARM_EFFECT = 1;
    public const int TYPE_INVINCIBLE_EFFECT = 2;
    public const int TYPE_MAGNETISM_EFFECT = 3;
    public const int TYPE_IMMMUNE_EFFECT = 4;
    public const int TYPE_JUMP_EFFECT = 5;
    public const int TYPE_INVINCIBLE_WALK_EFFECT = 6;
    public const int TYPE_SPEED_EFFECT = 7;
    public const int TYPE_CHECKPOINT_EFFECT = 8;
    public const int TYPE_DOUBLE_EFFECT = 9;
    public const int TYPE_FLY_EFFECT = 10;
    public const int TYPE_NPC_EFFECT = 11;
    public const int TYPE_MAGICBOX_EFFECT = 12;
    public const int TYPE_SLOT_EFFECT = 13;
    public const int TYPE_MAPCONFIG_EVENT = 14;
    public const int TYPE_MAPCONFIG_TIME = 15;
    public const int TYPE_QUEST_ITEM = 17;
    public const int TYPE_ENTER_SLOT = 18;
    public const int TYPE_HIGHJUMP_EFFFECT = 99;

    /// <summary>
    /// Layer compared with other.gameObject.layer in trigger handlers; it is set in Awake, so it is
    /// only valid after Awake has run.
    /// </summary>
    protected int effectLayer;
    public bool working = false;
    public int effectValue1 = 0;
    public int effectValue2 = 0;
    public float effectTime = 0;

    public string resource = null; //最外层的prefab名称

    protected GameObject effectGameObject;
    protected BoxCollider effectBoxCollider;
    protected Obstacle effectObstacle;
	// Use this for initialization
	private void Awake () {
        effectGameObject = this.gameObject;
        effectObstacle = effectGameObject.GetComponent<Obstacle>();
        effectBoxCollider = this.GetComponent<BoxCollider>();
        effectLayer = GameDef.LAYER_CHARACTER;
    }

    //触发后播放的动画
    public virtual void PlayHitAction()
    {
    }

    private void OnBecameVisible()
    {
    }

    private void OnBecameInvisible()
    {
    }

    

    private void OnTriggerEnter(Collider other)
    {
        if (!working)
            return;
        if (other.gameObject.layer == effectLayer)
        {
            DebugManager.Instance().Log("effect 触发");
            working = false;
        }
    }
    
}
