/*
 * Builds and recycles the GameObjects placed along a platform from map config rows. AddObstacle
 * gets an instance from CreateObstacle, which reuses one from the per-resource pool when one is
 * waiting. Otherwise it instantiates through InfiniteAssetManager and tags the object with an
 * Obstacle component whose key names its pool. AddObstacle then positions the object relative to
 * its parent platform and attaches the Effect component chosen by the row's item type.
 * ReleaseObstacle returns objects to the pool under that key, PreCreatePool fills pools ahead of
 * time, and UnloadAsset or UnloadSence destroy pooled objects. Start must run before any creation,
 * since it fetches the asset manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObstacleManager : MonoBehaviour
{
    private const int MaxObstacleCount = 10;

    /// <summary>
    /// Set by Awake. Instance returns whichever component woke last, and null before any Awake.
    /// </summary>
    private static ObstacleManager instance;

    private InfiniteAssetManager _assetManager;

    /// <summary>
    /// Pools of inactive objects keyed by resource name. The key is the same string stored in
    /// Obstacle.key when the object was first instantiated.
    /// </summary>
    private Dictionary<string, List<GameObject>> obstalcleInBuffer = new Dictionary<string, List<GameObject>>();

    public virtual void Awake()
    {
        instance = this;
    }

    public static ObstacleManager Instance()
    {
        return instance;
    }

    // Use this for initialization
    public void Start()
    {
        _assetManager = InfiniteAssetManager.Instance();
    }


    /// <summary>
    /// ShengChengLei rows are placed only on the sister map and take their resource from the
    /// quest's loot item. On other maps the method returns null and places nothing. Null is also
    /// returned when no instance can be made.
    /// </summary>
    public Obstacle AddObstacle(MapConfigTemplate template, PlatformObject parentPlatformObject)
    {
        string assetName = template.resourceName;

        NpcTemplate itemTemplate = null;
        if (template.itemType == NpcType.ShengChengLei)
        {
            if (!QuestLogic.Instance().IsSisterMap())
            {
                return null;
            }

            itemTemplate = QuestLogic.Instance().GetLootQuestItem();
            assetName = itemTemplate.Resource;
        }

        Vector3 parentPosition = parentPlatformObject.gameObject.transform.position;

        GameObject obj = CreateObstacle(assetName, false);
        if (obj == null) return null;

        // x and y come straight from the row, while z is offset by the parent platform's world z.
        // A row with z 12 on a platform at z 300 lands at 312.
        Vector3 pos = obj.transform.position;
        pos.x = (float)template.x;
        pos.y = float.Parse(template.y.ToString());
        pos.z = parentPosition.z + (float)template.z;
        obj.transform.position = pos;

        // The four quaternion components are copied as stored in the row rather than built from
        // angles.
        Quaternion rot = obj.transform.rotation;
        rot.x = (float)(template.rx);
        rot.y = (float)(template.ry);
        rot.z = (float)(template.rz);
        rot.w = (float)(template.rw);
        obj.transform.rotation = rot;

        Obstacle result = obj.GetComponent<Obstacle>();
        result.LookforBoxCollider();
        // distance is the parent map's track offset (abr) plus the row's z; with abr 480 and z 12
        // it is 492.
        result.distance = parentPlatformObject.mapInfo.abr + (float)template.z;
        result.init(template);

        // Platform rows become active now and get a scale slightly longer on z. They receive the
        // same trigger components that PlatformManager adds to ground pieces, each only if not
        // already present, so a pooled object is not given a second copy. Other rows are left
        // inactive here.
        if (template.type == AoIType.platform)
        {
            result.isPlatform = true;
            result.inSpeed = 0f;
            obj.SetActive(true);
            Vector3 scale = new Vector3(1f, 1f, 1.005f);
            obj.transform.localScale = scale;


            BoxCollider[] boxColliders = obj.GetComponentsInChildren<BoxCollider>();
            foreach (BoxCollider boxCollider in boxColliders)
            {
                if (boxCollider.gameObject.name == "EnterBox" && boxCollider.gameObject.GetComponent<EffectEnterArea>() == null)
                {
                    EffectEnterArea effect = boxCollider.gameObject.AddComponent<EffectEnterArea>();
                    SceneObject sceneObj = boxCollider.gameObject.GetComponent<SceneObject>();
                    if (sceneObj != null)
                    {
                        effect.SetSlotValue(sceneObj.slotLeft, sceneObj.slotMid, sceneObj.slotRight);
                    }
                }
            }

            Transform tf = obj.transform.Find("DeathBox");
            if (tf && tf.gameObject.GetComponent<EffectDeathArea>() == null)
            {
                tf.gameObject.AddComponent<EffectDeathArea>();
            }

            tf = obj.transform.Find("EnterC");
            if (tf && tf.gameObject.GetComponent<EffectEnterScene>() == null)
            {
                tf.gameObject.AddComponent<EffectEnterScene>();
            }
            tf = obj.transform.Find("LeaveM");
            if (tf && tf.gameObject.GetComponent<EffectLeaveScene>() == null)
            {
                tf.gameObject.AddComponent<EffectLeaveScene>();
            }
        }
        else
        {
            result.isPlatform = false;
            obj.SetActive(false);
        }

        // Only obstacle rows get an effect. itemTemplate comes from the quest loot item for quest
        // rows and otherwise from NpcData by item type; the jump, ride and fly cases read it
        // directly.
        if (template.type == AoIType.obstacle)
        {
            if (itemTemplate == null)
            {
                itemTemplate = NpcData.Instance().GetTemplateByItemType(template.itemType);
            }
            EffectBase componet;
            switch (template.itemType)
            {
                case NpcType.gold:
                case NpcType.BigGold:
                    componet = obj.GetComponent<EffectCoin>();
                    if (componet == null)
                        componet = obj.AddComponent<EffectCoin>();
                    (componet as EffectCoin).ResetScale();
                    break;
                case NpcType.doubleGold:
                    componet = obj.GetComponent<EffectDouble>();
                    if (componet == null)
                        componet = obj.AddComponent<EffectDouble>();
                    break;
                case NpcType.addSpeed:
                    componet = obj.GetComponent<EffectSpeed>();
                    if (componet == null)
                        componet = obj.AddComponent<EffectSpeed>();
                    break;
                case NpcType.magnet:
                    componet = obj.GetComponent<EffectMagnet>();
                    if (componet == null)
                        componet = obj.AddComponent<EffectMagnet>();
                    componet.working = true;
                    break;
                case NpcType.shield:
                    componet = obj.GetComponent<EffectImmune>();
                    if (componet == null)
                        componet = obj.AddComponent<EffectImmune>();
                    break;
                case NpcType.jump:
                case NpcType.bigJump:
                    componet = obj.GetComponent<EffectJump>();
                    if (componet == null)
                        componet = obj.AddComponent<EffectJump>();
                    componet.effectValue1 = itemTemplate.EffectValue1;
                    componet.effectValue2 = itemTemplate.EffectTime;

                    break;
                case NpcType.god:
                    componet = obj.GetComponent<EffectInvincible>();
                    if (componet == null)
                        componet = obj.AddComponent<EffectInvincible>();
                    componet.working = true;
                    break;
                case NpcType.ride:
                    componet = obj.GetComponent<EffectRide>();
                    if (componet == null)
                        componet = obj.AddComponent<EffectRide>();
                    componet.working = true;
                    componet.effectTime = (float)itemTemplate.EffectTime / (float)itemTemplate.EffectValue2;
                    componet.resource = itemTemplate.Resource;
                    componet.effectValue1 = itemTemplate.EffectValue1;
                    componet.effectValue2 = itemTemplate.EffectValue2;
                    // Setting componet to null makes the shared block below skip this effect. The
                    // time computed here (EffectTime divided by EffectValue2, e.g. 10 / 4 = 2.5)
                    // is therefore not replaced by the raw EffectTime, and the box collider helper
                    // is not pointed at it.
                    componet = null;
                    break;
                case NpcType.fly:
                case NpcType.jinDouYun:
                    componet = obj.GetComponent<EffectFly>();
                    if (componet == null)
                        componet = obj.AddComponent<EffectFly>();
                    componet.working = true;
                    componet.effectTime = (float)itemTemplate.EffectTime / (float)itemTemplate.EffectValue2;
                    componet.effectValue1 = itemTemplate.EffectValue1;
                    componet.effectValue2 = itemTemplate.EffectValue2;
                    componet.resource = itemTemplate.Resource;
                    // As in the ride case, the shared block below is skipped for this effect.
                    componet = null;
                    break;
                case NpcType.truck:
                    componet = obj.GetComponent<EffectNpc>();
                    if (componet == null)
                        componet = obj.AddComponent<EffectNpc>();
                    break;
                case NpcType.chest:
                    componet = obj.GetComponent<EffectMagicBox>();
                    if (componet == null)
                        componet = obj.AddComponent<EffectMagicBox>();
                    break;
                case NpcType.bomb:
                    componet = obj.GetComponent<EffectAttack>();
                    if (componet == null)
                        componet = obj.AddComponent<EffectAttack>();
                    break;
                case NpcType.checkPoint:
                    componet = obj.GetComponent<EffectCheckPoint>();
                    if (componet == null)
                        componet = obj.AddComponent<EffectCheckPoint>();
                    break;
                case NpcType.portal:
                    componet = obj.GetComponent<EffectPortal>();
                    if (componet == null)
                        componet = obj.AddComponent<EffectPortal>();
                    break;
                case NpcType.ShengChengLei:
                    componet = obj.GetComponent<EffectQuestItem>();
                    if (componet == null)
                        componet = obj.AddComponent<EffectQuestItem>();
                    break;
                // For enterBox and the default harm case, the slot values or the run-on-top flag
                // are set only when the component is first added. A reused object keeps the values
                // it was given then.
                case NpcType.enterBox:
                    componet = obj.GetComponent<EffectEnterArea>();
                    if (componet == null)
                    {
                        componet = obj.AddComponent<EffectEnterArea>();
                        (componet as EffectEnterArea).SetSlotValue(template.slotLeft, template.slotMid, template.slotRight);
                    }
                    break;
                default:
                    componet = obj.GetComponent<EffectHarm>();
                    if (componet == null)
                    {
                        componet = obj.AddComponent<EffectHarm>();
                        (componet as EffectHarm).SetRunOnTop(template.canRunOnTop);
                    }
                    break;
            }
            // For every effect still held here, the Obstacle's helper is linked to it and the
            // template values overwrite effectTime and effectValue1. In the jump case effectValue1
            // is rewritten with the same value and effectValue2 stays as set above.
            if (componet != null)
            {
                if (result.boxColliderHelper != null)
                {
                    result.boxColliderHelper.effect = componet;
                }
                if (itemTemplate != null)
                {
                    componet.effectTime = itemTemplate.EffectTime;
                    componet.effectValue1 = itemTemplate.EffectValue1;
                }
                componet.working = true;
            }
        }
        result.StarScroll();
        return result;
    }

    /// <summary>
    /// Unless force is set, the oldest pooled instance for the name is returned as it is: still
    /// inactive and keeping the components added on earlier use. Otherwise a new instance gets a
    /// fresh Obstacle component keyed by the name. PreCreatePool passes force so that filling a
    /// pool never takes from it. Returns null for a null name or a failed instantiation.
    /// </summary>
    public GameObject CreateObstacle(string assertName, bool force)
    {
        if (assertName == null)
        {
            return null;
        }


        if (!force && obstalcleInBuffer.ContainsKey(assertName))
        {
            List<GameObject> ps = obstalcleInBuffer[assertName];

            if (ps.Count > 0)
            {
                GameObject result = ps[0];
                ps.RemoveAt(0);
                return result;
            }
        }

        GameObject _obj = _assetManager.GameObjectInstance(assertName);
        if (_obj == null)
        {
            return null;
        }
        Obstacle _cmp = _obj.AddComponent<Obstacle>();
        _cmp.key = assertName;

        return _obj;
    }

    /// <summary>
    /// Quest items are destroyed rather than pooled, so each quest placement makes a new one.
    /// Objects without an Obstacle are only deactivated and go to no pool.
    /// </summary>
    public void ReleaseObstacle(GameObject obj)
    {
        EffectQuestItem questItem = obj.GetComponent<EffectQuestItem>();
        if (questItem != null)
        {
            Destroy(obj);
            return;
        }

        Obstacle cmp = obj.GetComponent<Obstacle>();

        if (cmp != null)
        {
            // The helper is destroyed so a reused object does not keep the link to its previous
            // effect, and isInSky is reset for the next placement.
            if (cmp.boxColliderHelper != null)
            {
                Destroy(cmp.boxColliderHelper);
            }
            cmp.isInSky = false;
            List<GameObject> ps;
            if (obstalcleInBuffer.ContainsKey(cmp.key))
            {
                ps = obstalcleInBuffer[cmp.key];
                ps.Add(obj);
            }
            else
            {
                ps = new List<GameObject>();
                obstalcleInBuffer.Add(cmp.key, ps);
                ps.Add(obj);
            }
        }
        obj.SetActive(false);
    }

    /// <summary>
    /// Drops the pool references without destroying the objects; UnloadAsset destroys them first.
    /// </summary>
    public void ClearPool()
    {
        obstalcleInBuffer.Clear();
    }

    /// <summary>
    /// Prewarms a pool for each listed resource, skipping null names and names that already have a
    /// pool, even an empty one. Filling a name stops at the first failed creation, leaving a
    /// shorter pool.
    /// </summary>
    public void PreCreatePool(List<MapPreLoadTemplate> preObjs)
    {
        for (int i = 0; i < preObjs.Count; i++)
        {
            string key = preObjs[i].Resource;
            if (key == null) continue;

            if (obstalcleInBuffer.ContainsKey(key)) {
                 continue;
              }
            List<GameObject> ps = new List<GameObject>();
            obstalcleInBuffer.Add(key, ps);
            for (int n = 0; n < preObjs[i].Count; n++)
            {
                GameObject obj = CreateObstacle(key , true);
                if (obj == null)
                {
                    break;
                }
                obj.SetActive(false);
                ps.Add(obj);
            }
        }
    }

    public void UnloadAsset()
    {
        foreach (var kv in obstalcleInBuffer)
        {
            foreach (var obj in kv.Value)
            {
                Destroy(obj);
            }
        }
        ClearPool();
    }

    /// <summary>
    /// Destroys the pooled objects of the listed resources but keeps their now-empty lists. A later
    /// PreCreatePool therefore skips those names, and they refill only through ReleaseObstacle.
    /// </summary>
    public void UnloadSence(List<MapPreLoadTemplate> preObjs)
    {
        if (preObjs == null)
        {
            return;
        }

        foreach (var v in preObjs)
        {
            List<GameObject> values;
            if (v.Resource != null && obstalcleInBuffer.TryGetValue(v.Resource,out values))
            {
                foreach(var o in values)
                {
                    Destroy(o );
                }
                values.Clear();
            }
        }
    }

    public void Clear()
    {

    }
}
