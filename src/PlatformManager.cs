/*
 * Scrolls an endless track of map segments toward the player and keeps enough track queued ahead.
 * CreateNewMap picks a resource for the current map group, splits its config rows into a MapInfo,
 * and queues it in needMakeMapInfo with its asset names. Update starts an asset load while
 * segments are queued, and OnFirstLoadCallBack then turns each queued MapInfo into a pooled
 * platform object. Each frame while playing, UpdateAllObject moves every platform back by speed
 * times time and retires the head map once it is passed. It then calls CreateNewMap until the
 * remaining track length reaches _platformRunDistance, while speed grows with distance run up to
 * PlatformMaxSpeed.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using VFS;

public class PlatformManager : MonoBehaviour
{

    public const float speedConsant = 20f;
    public const float LenghAmendConstant = 40f;
    /// <summary>
    /// Base speed, replaced by each map's Speed as the run moves onto it; _platformRunSpeed adds
    /// the distance-based increase on top.
    /// </summary>
    private float MaxSpeed = 8f;


    private static PlatformManager instance;

    private float _platformRunSpeed;

    private bool needSetStartSpeed = false; // 开始时需要设置初速度

    private float _platformRunDistance;

    private InfiniteAssetManager _assetManager;

    private bool MapLoadingState = false; // 地图配表加载状态

    /// <summary>
    /// Decreases by each frame's movement, so in practice it is the distance from the player to the
    /// end of the queued track.
    /// </summary>
    public float _barkDistace; //所有已经加载的地图的总长度

    private float _needMapLoadDistance; // 已经加载的地图离所需地图还剩的距离

    private float _curMapRunDistance; //已经跑过的地图的显示长度

    private MapBuildTemplate _curMapBuildTemplate;

    private float _groundMapLoadState;

    private float flySpeed; //飞行时候的最高速度

    /// <summary>
    /// Pools of inactive platform objects keyed by resource name, matching PlatformObject.key.
    /// </summary>
    private Dictionary<string, List<GameObject>> platformInBuffer = new Dictionary<string, List<GameObject>>();

    public float speedBuffRate = 1f;

    /// <summary>
    /// Live platforms in track order. Index 0 is the oldest, which UpdateAllObject marks for
    /// disappearance.
    /// </summary>
    private List<PlatformObject> platforms = new List<PlatformObject>(); // 存储平台的引用

    /// <summary>
    /// Maps created by CreateNewMap that wait for their assets before any object exists.
    /// </summary>
    private List<MapInfo> needMakeMapInfo = new List<MapInfo>();


    /// <summary>
    /// Unique resource names collected since the last load. They are passed to LoadMapAsset and
    /// cleared when the load completes.
    /// </summary>
    private List<string> tempAssetList = new List<string>();


    /// <summary>
    /// Resource templates of queued maps in track order. The head is the map whose Distance
    /// _needMapLoadDistance is measured against.
    /// </summary>
    private List<MapResourceTemplate> mapWillDisappearList = new List<MapResourceTemplate>();

    private int currMapGroupId = 1;
    public bool isGuideStatus = false; // 是否是引导状态中，开始的两个地图（3个地面）
    public bool IsFirstLoading = true;

    public static PlatformManager Instance()
    {
        return instance;
    }

    private bool IsBossMap = false;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        _assetManager = InfiniteAssetManager.Instance();
    }

    /// <summary>
    /// Drives PlayerController's fixed-step update from this component's FixedUpdate.
    /// </summary>
    void FixedUpdate()
    {
        PlayerController.Instance().FixedUpdate();
    }

    public void SetFlySpeed(float value)
    {
        flySpeed = value;
    }


    /// <summary>
    /// Flying or riding returns flySpeed as it is, without buff or distance increase. Otherwise,
    /// for example, base 8 plus run speed 1.5 with buff 1.2 gives 11.4.
    /// </summary>
    public float GetBaseSpeed()
    {
        // 如果是飞行或者骑乘状态则速度不加速

        if (PlayerController.Instance().IsFlyOrRide())
        {
            return flySpeed;
        }
        return (MaxSpeed + _platformRunSpeed) * speedBuffRate;
    }

    public void SetBaseSpeed(float value)
    {
        MaxSpeed = value;
    }

    /// <summary>
    /// Resets run state and queues maps until the track reaches PlatformMaxRunDistance or a map
    /// cannot be queued. Only MapInfo is queued here; objects are made in OnFirstLoadCallBack once
    /// assets have loaded.
    /// </summary>
    public void StartGame()
    {
        // 重置所有状态
        needSetStartSpeed = true;
        IsFirstLoading = true;
        _barkDistace = 0;
        _platformRunSpeed = 0f;
        _curMapRunDistance = 0f;
        speedBuffRate = 1f;
        _needMapLoadDistance = 25f;
        // Guide runs start at the guide map group; others start at group 1.
        if (PlayLogic.Instance().isGuideStatus)
        {
            currMapGroupId = GlobalValueData.Instance().GuideMapId;
        }
        else
        {
            currMapGroupId = 1;
        }
        tempAssetList.Clear();
        mapWillDisappearList.Clear();
        _curMapBuildTemplate = MapBuildData.Instance().GetTemplate(currMapGroupId);
        _platformRunDistance = GlobalValueData.Instance().PlatformMaxRunDistance;

        while (_barkDistace < _platformRunDistance)
        {
            if (!CreateNewMap())
            {
                break;
            }
        }

        DebugManager.Instance().Log("wait for loading");
    }

    /// <summary>
    /// Runs once per load started in Update and unsubscribes itself first, so the next load is not
    /// handled twice. The first completed load before play starts reports readiness to PlayLogic.
    /// </summary>
    private void OnFirstLoadCallBack(object sender, EventArgs e)
    {
        InfiniteAssetManager.Instance().LoadCompelete -= OnFirstLoadCallBack;
        tempAssetList.Clear();
        if (!PlayLogic.Instance().isPlaying && IsFirstLoading)
        {
            PlayLogic.Instance().PlatformManagerPreCompelete();
        }

        // 将当前再内数组中的对象生成出来，放到场景里
        for (int i = 0; i < needMakeMapInfo.Count; ++i)
        {
            // The loop always reads index 0, since each pass removes the head and steps i back.
            // With three queued maps it runs three times and leaves the queue empty.
            MapInfo info = needMakeMapInfo[i];
            GameObject obj = CreatePlatform(info.mapTemplate.resourceName);

            // Same trigger components as AddObstacle gives platform rows, each added only when
            // missing so pooled reuse gets no duplicates.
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


            Vector3 platformPos = obj.transform.position;
            PlatformObject platformObject = obj.GetComponent<PlatformObject>();
            platformObject.inSpeed = info._mapSpeed;
            needMakeMapInfo.RemoveAt(0);
            --i;
            platformObject.mapInfo = info;
            // Position comes from _distanceVector, which UpdateAllObject has moved along with the
            // track while the assets loaded. The platform therefore appears where it would have
            // scrolled to.
            platformPos.x = info._distanceVector.x;
            platformPos.y = info._distanceVector.y;
            platformPos.z = info._distanceVector.z;

            obj.transform.position = platformPos;

            platformObject.StartScroll(true); //初始化障碍物
            platforms.Add(platformObject);
        }

        // Lets CreateNewMap queue maps again.
        MapLoadingState = false;
    }

    /// <summary>
    /// Moves past the boss group, restores the normal run distance so the queue refills, and
    /// applies the end or sister wrap.
    /// </summary>
    public void SetBossEnd()
    {
        currMapGroupId = currMapGroupId + 1;
        IsBossMap = false;

        _platformRunDistance = GlobalValueData.Instance().PlatformMaxRunDistance;

        CheckAndResetMapGroupId();
    }

    /// <summary>
    /// Both the end id and the sister id send the run back to FirstMapId and reload its build
    /// template; any other id is left unchanged.
    /// </summary>
    private void CheckAndResetMapGroupId()
    {
        if (currMapGroupId == GlobalValueData.Instance().EndMapId)
        {
            currMapGroupId = GlobalValueData.Instance().FirstMapId;
            _curMapBuildTemplate = MapBuildData.Instance().GetTemplate(currMapGroupId);
        }
        else if (currMapGroupId == GlobalValueData.Instance().SisterMapId)
        {
            currMapGroupId = GlobalValueData.Instance().FirstMapId;
            _curMapBuildTemplate = MapBuildData.Instance().GetTemplate(currMapGroupId);
        }
    }


    public void SetQuestEnd()
    {
        currMapGroupId = currMapGroupId + 1;

        _platformRunDistance = GlobalValueData.Instance().PlatformMaxRunDistance;

        CheckAndResetMapGroupId();
    }

    /// <summary>
    /// Returns false without queuing when a load is in progress or the chosen map has no ground
    /// row. Callers stop their fill loops on false.
    /// </summary>
    private bool CreateNewMap()
    {

        if (MapLoadingState)
        {
            return false;
        }
        bool needChangeToQuestMap = false;

        // A build template covers group ids up to EndID; once the id passes it, the template for
        // the new id is fetched.
        if (currMapGroupId > _curMapBuildTemplate.EndID)
        {
            _curMapBuildTemplate = MapBuildData.Instance().GetTemplate(currMapGroupId);
        }

        DebugManager.Instance().Log("当前地图id" + currMapGroupId);
        MapResourceTemplate mapResTemplate;
        if (QuestLogic.Instance().IsInQuest()) {

            mapResTemplate = MapResourceData.Instance().GetRandomResource(_curMapBuildTemplate.GroupID, QuestLogic.Instance().GetMapType());
        }else
        {
            mapResTemplate = MapResourceData.Instance().GetRandomResource(_curMapBuildTemplate.GroupID, 0);
        }

        // A boss map switches to the boss run distance. A quest map of a type other than the
        // current quest's switches to the sister run distance and starts a quest below.
        if(mapResTemplate.IsBossMap())
        {
            IsBossMap = true;
            _platformRunDistance = GlobalValueData.Instance().BossMaxRunDistance;
        } else if(QuestLogic.Instance().GetMapType() != mapResTemplate.MapType && mapResTemplate.IsQuestMap())
        {
            needChangeToQuestMap = true;

            _platformRunDistance = GlobalValueData.Instance().SisterMaxRunDistance;
        } 
        string resString = AssetBundleManager.Instance().GetText(mapResTemplate.ResourceName);
        DebugManager.Instance().Log(mapResTemplate.ResourceName + "正在被创建");
        List<MapConfigTemplate> objs = MapConfigData.Instance().GetConfigTemplate(resString);
        DistortController.Instance().CrossFade(mapResTemplate.DistortX, mapResTemplate.DistortY);

        // Only the first map created after StartGame sets the base speed here; later maps take
        // over in UpdateAllObject.
        if (needSetStartSpeed) //开始时的设置初速度
        {
            needSetStartSpeed = false;
            MaxSpeed = mapResTemplate.Speed;
        }

        MapConfigTemplate preConfigTemplate = null;
        MapInfo mapInfo = new MapInfo();
        mapInfo._mapIndex = currMapGroupId;
        mapInfo._mapSpeed = mapResTemplate.Speed;
        //分离对象
        for (int i = 0; i < objs.Count; i++)
        {
            preConfigTemplate = objs[i];

            if (preConfigTemplate.type == AoIType.ground)
            {
                mapInfo.AddPlatform(preConfigTemplate);
            }
            else if (preConfigTemplate.type == AoIType.platform)
            { //台子类物件
                mapInfo.AddSubPlatform(preConfigTemplate);
            }
            else
            {
                mapInfo.AddBaseItem(preConfigTemplate);
            }
        }

        if (mapInfo.mapTemplate == null)
        {
            // 地面设置失败
            return false;
        }
        mapWillDisappearList.Add(mapResTemplate);
        int distanceLong = mapResTemplate.Distance;
        // abr is where this map starts along the track. With 60 units queued and a Distance of
        // 120, this map starts at 60 and the queue then ends at 180.
        mapInfo.abr = _barkDistace;

        if (needChangeToQuestMap)
        {
            QuestLogic.Instance().InitQuest(mapResTemplate, _barkDistace);
        }

        Vector3 distanceVector = new Vector3();
        distanceVector.x = 0f;
        distanceVector.y = (float)mapInfo.mapTemplate.y;
        distanceVector.z = _barkDistace;
        mapInfo._distanceVector = distanceVector;
        _barkDistace += distanceLong;
        needMakeMapInfo.Add(mapInfo);
        // Names are collected without duplicates for the next LoadMapAsset call.
        for (int i = 0; i < objs.Count; ++i)
        {
            string resName = objs[i].resourceName;
            if (tempAssetList.IndexOf(resName) < 0)
            {
                tempAssetList.Add(resName);
            }
        }

        // End and sister ids wrap. A boss-type map flagged as boss repeats the same group, and quest
        // maps repeat the group until SetQuestEnd advances it.
        if(currMapGroupId == GlobalValueData.Instance().EndMapId || currMapGroupId == GlobalValueData.Instance().SisterMapId)
        {
            CheckAndResetMapGroupId();
        }
        else
        {
            if (mapResTemplate.MapType == GameDef.GAME_TYPE_BOSS && IsBossMap)
            {
                // 当前新加的地图是鸡鸭鱼地图 并且这个地图被标记为boss地图的话，
                // 则不增加CurrMapTemplateGroupID
            }
            else
            {
                if (mapResTemplate.IsQuestMap())
                {
                    return true;
                }

                currMapGroupId = currMapGroupId + 1;
            }
        }

        return true;
    }


    /// <summary>
    /// Maps a 0–1 progress into the last tenth of the loading bar, so 0.5 shows as 0.95, and only
    /// before play starts.
    /// </summary>
    private void DispatchLoadingProcess(float process)
    {
        if (!PlayLogic.Instance().isPlaying)
        {
            LoadingManager.Instance().SetProcess(process * 0.1f + 0.9f);
        }
    }

    private void SetGroundMapLoadState(float newState)
    {
        _groundMapLoadState = newState;
    }


    /// <summary>
    /// Both remainders are taken before moving. If the remainder after the move is smaller, a
    /// multiple was crossed: with BarkDistance 100, 98 before and 101 after gives 1 &lt; 98, so the
    /// notice plays.
    /// </summary>
    public void UpdateAllObject(float deltaTime)
    {
        float barDistance = _curMapRunDistance % GlobalValueData.Instance().BarkDistance;
        float speedDistance = _curMapRunDistance % GlobalValueData.Instance().SpeedDistance;


        //移动每个物件
        float moveDistance = deltaTime * GetBaseSpeed();


        // Track length ahead shrinks by the move. Run distance grows only outside boss maps and
        // quests, so neither notices nor speed-ups advance there.
        _barkDistace = _barkDistace - moveDistance;
        if (!IsBossMap && !QuestLogic.Instance().IsInQuest())
        {
            _curMapRunDistance += moveDistance;
        }

        // Counts how far the head map has scrolled since it became the head.
        _needMapLoadDistance += moveDistance;

        // Queued maps without objects are shifted too, keeping their spawn position in step with
        // the track.
        for (int i = 0; i < needMakeMapInfo.Count; ++i)
        {
            MapInfo info = needMakeMapInfo[i];
            info._distanceVector.z -= moveDistance;
            info.abr -= moveDistance;
        }
        for (int i = 0; i < platforms.Count; ++i)
        {
            PlatformObject platformObject = platforms[i];

            Vector3 platformPos = platformObject.transform.position;
            platformPos.z -= moveDistance;
            platformObject.transform.position = platformPos;
            platformObject.mapInfo.abr -= moveDistance;

            platformObject.UpdateObstacle(deltaTime);
            // A positive disappearDistance is a countdown set when the platform's map is passed.
            // At zero the platform leaves the list, i steps back so the next one is not skipped,
            // and the object returns to the pool.
            if (platformObject.disappearDistance > 0)
            {
                platformObject.disappearDistance -= moveDistance;
                if (platformObject.disappearDistance <= 0)
                {
                    platforms.RemoveAt(i);
                    --i;
                    platformObject.Clear();
                    ReleasePlatform(platformObject.gameObject);
                }
            }
        }

        // Once the head map has scrolled its full length it is retired: the leftover carries over,
        // the next map's Speed becomes the base speed, and the oldest platform starts its
        // disappear countdown. mapWillDisappearList[0] is read after removal, so at least one
        // further map must already be queued.
        if (_needMapLoadDistance >= mapWillDisappearList[0].Distance)
        {
            var template = mapWillDisappearList[0];
            _needMapLoadDistance -= template.Distance;
            mapWillDisappearList.RemoveAt(0);
            MaxSpeed = mapWillDisappearList[0].Speed;
            platforms[0].disappearDistance = GlobalValueData.Instance().ObstacleDisappearDistance;

            // Passing the guide end map ends guide mode and notifies the tutorial.
            if (PlayLogic.Instance().isGuideStatus && platforms[0].mapInfo.IsGuideEndMap())
            {
                TutorialManager.Instance().TriggerConditionHappen(Tutorial.Tutorial.TriggerAction.EVENT_PLATFORM, 0, "null");
                PlayLogic.Instance().isGuideStatus = false;
                DebugManager.Instance().Log("新手地图引导结束" + _curMapRunDistance);
            }


            // Moving onto a boss map with a non-zero NPC id starts the boss fight.
            if (mapWillDisappearList[0].MapType == GameDef.GAME_TYPE_BOSS && mapWillDisappearList[0].NpcID != 0)
            {
                BossManager.Instance().StartBoss(mapWillDisappearList[0].NpcID, currMapGroupId);
            }

            // Quest info is shown only when entering a quest map from a map of a different type,
            // and only while a quest was found for it.
            if (mapWillDisappearList[0].IsQuestMap() && template.MapType != mapWillDisappearList[0].MapType && QuestLogic.Instance().IsInQuest())
            {
                QuestLogic.Instance().ShowQuestInfo();

            }
        }

        while (_barkDistace < _platformRunDistance)
        { //如果平台总长度小于设定最小长度，则创建地图
            if (!CreateNewMap())
            {
                break;
            }
        }

        if (PlayLogic.Instance().isPlaying && barDistance > _curMapRunDistance % GlobalValueData.Instance().BarkDistance)
        {
            PlayLogic.Instance().PlayDistanceNotice();
        }

        //没到最大加速度，而且加速度经过了一个阈值
        if (_platformRunSpeed + MaxSpeed < GlobalValueData.Instance().PlatformMaxSpeed && speedDistance > _curMapRunDistance % GlobalValueData.Instance().SpeedDistance)
        {
            // A high jump skips the speed update for this frame and ends the method.
            if (PlayerController.Instance().IsHighJump())
            {
                DebugManager.Instance().Log("弹簧跳高，不予加速！");
                return;
            }
            // The increase is proportional to distance run: SpeedValue 0.5, SpeedDistance 200 and
            // 600 run give 1.5. It is then clamped so base plus increase does not exceed
            // PlatformMaxSpeed.
            _platformRunSpeed = GlobalValueData.Instance().SpeedValue * (_curMapRunDistance / GlobalValueData.Instance().SpeedDistance);
            if (_platformRunSpeed + MaxSpeed > GlobalValueData.Instance().PlatformMaxSpeed)
            {
                _platformRunSpeed = GlobalValueData.Instance().PlatformMaxSpeed - MaxSpeed;
            }
        }
    }

    /// <summary>
    /// Per-frame updates of the player, distortion, boss and checkpoint run first, then a load for
    /// queued maps, then scrolling while playing.
    /// </summary>
    void Update()
    {
        PlayerController.Instance().Update();
        DistortController.Instance().Update();
        BossManager.Instance().Update();
        CheckPointManager.Instance().UpdatePosition();
        if (needMakeMapInfo.Count > 0)
        {
            // A load starts only when the asset manager is idle. MapLoadingState then blocks
            // CreateNewMap until the callback clears it.
            if (!_assetManager.isLoading)
            {
                MapLoadingState = true;
                _assetManager.LoadCompelete += OnFirstLoadCallBack;
                _assetManager.LoadMapAsset(ref tempAssetList, null); // 地面、障碍和道具
            }
        }

        if (PlayLogic.Instance().isPlaying)
        {
            UpdateAllObject(Time.deltaTime);
            QuestLogic.Instance().UpdateTime(Time.deltaTime);
        }
    }

    //删除所有场景管理器中的对象
    public void Clear()
    {
        // Returns every live platform to the pool after clearing it, then empties the list; queued
        // maps are left to GameOver.
        if (platforms.Count > 0)
        {
            foreach (PlatformObject platform in platforms)
            {
                platform.Clear();
                ReleasePlatform(platform.gameObject);
            }
            platforms.Clear();
        }
    }

    public void ClearQuestItem()
    {
        for (int i = 0; i < platforms.Count; ++i)
        {
            PlatformObject platformObject = platforms[i];
            if (platformObject != null)
            {
                platformObject.ClearQuestItem();
            }
        }
    }

    /// <summary>
    /// Drops the load callback if a load is pending and discards queued maps, so no platforms are
    /// built from them after the run ends.
    /// </summary>
    public void GameOver()
    {
        if (MapLoadingState)
        {
            InfiniteAssetManager.Instance().LoadCompelete -= OnFirstLoadCallBack;

            MapLoadingState = false;
        }
        needMakeMapInfo.Clear();
    }

    /// <summary>
    /// Pooled instances are reactivated here, unlike in ObstacleManager.CreateObstacle. New ones
    /// get a PlatformObject keyed by the name. Returns null when instantiation fails.
    /// </summary>
    public GameObject CreatePlatform(string assertName)
    {
        GameObject result;

        List<GameObject> ps;
        bool exists = platformInBuffer.TryGetValue(assertName, out ps);
        if (exists && ps.Count > 0)
        {
            result = ps[0];
            ps.RemoveAt(0);
            result.SetActive(true);
            return result;
        }

        result = _assetManager.GameObjectInstance(assertName);
        if (result == null)
        {
            return null;
        }
        PlatformObject component = result.AddComponent<PlatformObject>();
        component.key = assertName;

        return result;
    }

    /// <summary>
    /// Objects without a PlatformObject are only deactivated and go to no pool.
    /// </summary>
    public void ReleasePlatform(GameObject obj)
    {
        PlatformObject cmp = obj.GetComponent<PlatformObject>();

        if (cmp != null)
        {
            List<GameObject> ps;
            if (platformInBuffer.TryGetValue(cmp.key, out ps))
            {
                ps.Add(obj);
            }
            else
            {
                ps = new List<GameObject>();
                platformInBuffer.Add(cmp.key, ps);
                ps.Add(obj);
            }

        }
        obj.SetActive(false);
    }

    /// <summary>
    /// Skips names that already have a pool; filling a name stops at the first failed creation.
    /// </summary>
    private void PreCreatePool(List<MapPreLoadTemplate> preObjs)
    {
        for (int i = 0; i < preObjs.Count; i++)
        {

            string key = preObjs[i].Resource;

            List<GameObject> ps;
            bool exists = platformInBuffer.TryGetValue(key, out ps);
            if (exists)
            {
                continue;
            }


            ps = new List<GameObject>();
            platformInBuffer.Add(key, ps);
            for (int n = 0; n < preObjs[i].Count; n++)
            {

                GameObject obj = CreatePlatform(key);
                if (obj == null)
                {
                    break;
                }
                obj.SetActive(false);
                ps.Add(obj);
            }
        }
    }

    private void ClearPool()
    {
        platformInBuffer.Clear();
    }

    public float GetCurRunDistance()
    {
        return _curMapRunDistance;
    }

    /// <summary>
    /// Destroys every pooled platform, then drops the pool map.
    /// </summary>
    public void UnloadAsset()
    {
        foreach (var kv in platformInBuffer)
        {
            foreach (var obj in kv.Value)
            {
                Destroy(obj);
            }
        }
        ClearPool();
    }

    /// <summary>
    /// Destroys the pooled platforms of the listed resources and keeps their now-empty lists under
    /// the same names.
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
            if (v.Resource != null && platformInBuffer.TryGetValue(v.Resource, out values))
            {
                foreach (var o in values)
                {
                    Destroy(o);
                }
                values.Clear();
            }
        }

    }
}
