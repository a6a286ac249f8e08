/*
 * Runs a single shared boss encounter in two flows: a scripted opening and the boss fight itself.
 * Each flow builds a list of asset paths and hands it to the asset loader. When loading reaches
 * full progress, it instantiates the boss model and parents it under a named child of a separately
 * instantiated mount, then drives the mount's z position. An outside owner must call Update every
 * frame: it advances the opening phases and, during a fight, moves the mount, times attacks that
 * spawn pooled obstacles, and retreats the boss after death. EndOpening and BattleOver destroy
 * everything created through ClearData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VFS;
public class BossManager{
    private static BossManager ms_instance;
    /// <summary>
    /// These are used as z positions, not times: spawnInterval is where the approaching mount stops
    /// and spawnInterval2 is where it is placed when the fight starts. Both are overwritten from
    /// GlobalValueData in startBossLoad.
    /// </summary>
    float spawnInterval = 20.0f;
    float spawnInterval2 = 60.0f;
    /// <summary>
    /// timer counts seconds between attacks once the mount has stopped; delayTime is the attack
    /// period chosen by endBossSpawn for the current life tier.
    /// </summary>
    float timer;
    float delayTime;
    /// <summary>
    /// Remaining hits. startBossLoad replaces it from the boss template and BossHurt decrements it;
    /// the fight ends at zero or below.
    /// </summary>
    int bossLife = 5;
    /// <summary>
    /// Per-attack stone count and the chance of one extra big obstacle, both set per life tier in
    /// endBossSpawn.
    /// </summary>
    int spawnCount;
    int obstacleChance;
    ////模型状态，1为出现，2跑动，3下马
    static int initstate = 1;
    static int movestate = 2;
    static int ridestate = 3;
    /// <summary>
    /// Left at its default of 0, which matches none of Update's opening branches, so the opening
    /// stops advancing once it enters this phase.
    /// </summary>
    static int stopstate;
    int bossId;
    string assetString;
    string playerString;
    string rideString;
    string bossIdleString;
    GameObject bossPrefab = null;
    GameObject firstObstacle = null;
    GameObject bigObstacle = null;
    GameObject player = null;
    GameObject mainBoss = null;
    GameObject playerGameObj = null;
    Rigidbody mainRigid;
    Animation mainAni;
    Transform modelTransform;
    Transform transform;
    /// <summary>
    /// Working copy of the mount's position: Update changes its z and writes it back to the mount,
    /// and spawned stones take their z from it.
    /// </summary>
    Vector3 player1Pos;
    Vector3 bossPos;
    bool hasBossStart;
    bool hasBossDead;
    /// <summary>
    /// isBossOpening gates the opening branch of Update; bossWaited is set once the approaching
    /// mount reaches its stop z and is cleared only by ClearData.
    /// </summary>
    bool isBossOpening;
    bool bossWaited;
    /// <summary>
    /// Current opening phase: one of initstate, movestate, ridestate or stopstate.
    /// </summary>
    int bossInitPhase;
    float initTimer;
    public float baseSpeed;

    /// <summary>
    /// Asset path list passed by ref to the loader; a fresh list is built before each load.
    /// </summary>
    List<string> assertHs = new List<string>();
    /// <summary>
    /// Obstacle pools: an entry is free when inactive, and ReleaseObs or ReleaseBB return one by
    /// deactivating it.
    /// </summary>
    List<GameObject> stoneGos = new List<GameObject>();
    List<GameObject> dogGos = new List<GameObject>();
    float bossSpeed = 8.0f;
    float bossMoveSpeed = 8.0f;
    int obstacleFrequency = -10;
    ////boss出现的位置
    Vector3 bossInitPos = new Vector3(0, 0, -30);
    ////boss到达的位置
    Vector3 bossReachPos = new Vector3(0, 0, -8);
    /// <summary>
    /// Opening path: the mount moves from z -30 to -8 at initSpeed, then on to -6 where the hero
    /// mounts, then to z 40 at 1.5 times initSpeed.
    /// </summary>
    Vector3 bossRidePos = new Vector3(0, 0, -6);
    Vector3 bossWinPos = new Vector3(0, 0, 40f);
    ////boss进入的速度
    float initSpeed = 8.0f;
    /// <summary>
    /// Where the opening hero stands until it is attached to the mount.
    /// </summary>
    Vector3 animaPos = new Vector3(1.57f, 0, -6.7f);
    public BossManager() { }
    public static BossManager Instance(){
        if (ms_instance == null){
            ms_instance = new BossManager();
        }
        return ms_instance;
    }
    public bool IsBossDead() {
        return hasBossDead;
    }

    ////Boss开场动画
    public void StartOpening() {
        // Rebuilt so the loader receives only the opening assets.
        assertHs = new List<string>();
        assetString = "media/Entity/Boss/Start_Boss_01.dat";
        bossIdleString = GlobalStringData.Instance().xk[330];
        assertHs.Add(assetString);
        assertHs.Add("media/Entity/Hero/Girl_Tiger.dat");
        assertHs.Add(bossIdleString);
        AssetLoadManager.Instance().LoadAssets(ref assertHs, OnOpeningLoaded);
    }

    /// <summary>
    /// Progress callback: work happens only on the call reporting full progress, so
    /// partial-progress calls do nothing.
    /// </summary>
    void OnOpeningLoaded(float progress) {
        if (progress >= 1) {
            bossPrefab = AssetBundleManager.Instance().GetAssetBundle(assetString).mainAsset as GameObject;
            player = AssetBundleManager.Instance().GetAssetBundle(bossIdleString).mainAsset as GameObject;
            mainBoss = (GameObject)GameObject.Instantiate(bossPrefab);//变成gameobject
            mainBoss.layer = GameDef.ࣉ;
            mainRigid = mainBoss.GetComponent<Rigidbody>();
            modelTransform = mainBoss.transform;
            mainAni = mainBoss.GetComponent<Animation>();
            mainAni[GameDef.nm].wrapMode = WrapMode.Loop;
            mainAni.Play(GameDef.nm);//继续动画

            // Reuses a mount that survives from an earlier flow.
            if (playerGameObj == null){
                playerGameObj = (GameObject)GameObject.Instantiate(player);//变成gameobject
            }
            transform = playerGameObj.transform;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            // Places the mount at bossInitPos so Update can walk it forward from z -30.
            player1Pos = bossInitPos;
            transform.position = player1Pos;
            // The boss model sits on the mount's named child, so it follows every move Update
            // makes to the mount.
            Transform mount = FindChild(playerGameObj.transform, GameDef.ࣈ);
            modelTransform.parent = mount;
            modelTransform.localPosition = Vector3.zero;

            openingHero = (GameObject)GameObject.Instantiate(AssetBundleManager.Instance().GetAssetBundle("media/Entity/Hero/Girl_Tiger.dat").mainAsset);
            openingHero.transform.position = animaPos;
            openingHero.GetComponent<Animation>().Play(GameDef.np);
            // Opening state is set last, after all objects exist, because Update's opening branch
            // dereferences them as soon as the flag is true.
            isBossOpening = true;
            initTimer = 0;
            bossInitPhase = initstate;
        }
    }
    GameObject openingHero;
    //开场结束
    public void EndOpening() {
        // Clearing the flag first keeps Update away from the objects ClearData is about to
        // destroy.
        isBossOpening = false;
        ClearData();
    }
    ////开始Boss战，注意参数
    public void StartBoss(int level,int obstacleParam) {
        // Levels 330, 340 and 350 each choose a boss template id; level 0 aborts, and any other
        // level keeps the previous bossId. startBossLoad also uses the level to index the asset
        // string tables.
        if (level == 330)
        {
            bossId = 14;
        }
        else if (level == 340)
        {
            bossId = 16;
        }
        else if (level == 350)
        {
            bossId = 17;
        }
        else if (level == 0) {
            return;
        } 
        DebugManager.Instance().Log("boss出现");
        /////// 引导相关 ／／／
        TutorialManager.Instance().GuideMapBoss();
        // The tutorial hook runs before this guard, so it fires on repeated calls too. The guard
        // turns a second StartBoss during a fight into a no-op.
        if (hasBossStart){
            return;
        }
        hasBossStart = true;
        ////初始化变量
        hasBossDead = false;
        obstacleFrequency = obstacleParam;
        startBossLoad(level);
        // Load order matters: startBossLoad fills assertHs, which LoadBossAssets then hands to the
        // loader.
        LoadBossAssets();
    }
    ////对Boss造成伤害
    public void BossHurt() {
        // Order matters. endBossSpawn may end the fight, and PlayBossHurt then stays silent.
        // Example: life goes from 1 to 0, EndBoss(true) plays the death sound, and no hurt sound
        // follows.
        bossLife--;
        mainAni.Play(GameDef.nk);
        endBossSpawn();
        PlayBossHurt();
    }

    public void PlayBossEnter() {
        AudioManager.instance.PlayAudio(GameDef.op, false, false);
    }

    public void PlayBossHurt() {
        if (bossLife <= 0) {
            return;
        }
        AudioManager.instance.PlayAudio(GameDef.oq, false, false);
    }

    public void PlayBossDie() {
        AudioManager.instance.PlayAudio(GameDef.ࠍ, false, false);
    }
    ////第一次出现Boss
    public void BossEnterScene(){
        // Re-fetches the model and animation from mainBoss, since OnFinish sets mainBoss but not
        // these two fields.
        modelTransform = mainBoss.transform;
        mainAni = mainBoss.GetComponent<Animation>();
        mainAni[GameDef.ࠚ].wrapMode = WrapMode.Loop;
        mainAni.Play(GameDef.ࠚ);
        PlayBossEnter();
        StartRide();
    }
    ////Boss在自身协程中被消灭或时间到了
    public void EndBoss(bool isChapter5 = false){
        // Ignored when no fight is running, so calls after BattleOver do nothing.
        if (!hasBossStart){
            return;
        }
        // Unparenting lets Update move the dead model and the mount apart.
        stopRide();
        mainAni.Play(GameDef.ࡦ);
        PlayBossDie();
        hasBossDead = true;
        if(PlatformManager.Instance()){
            PlatformManager.Instance().SetBossEnd();
        }

        // With isChapter5 set, cleanup is deferred: hasBossStart stays true, and Update retreats
        // the dead boss until it passes z -20, then calls BattleOver.
        if (!isChapter5){
            BattleOver();
        }
    }
    public void BattleOver(){
        // Resetting both flags lets a later StartBoss pass its guard again.
        ClearData();
        hasBossStart = false;
        hasBossDead = false;
    }

    private void startBossLoad(int level){
        timer = 0;
        assertHs = new List<string>();
        // Life comes from the template of the bossId chosen in StartBoss.
        bossLife = NpcData.Instance().GetTemplate(bossId).EffectValue1;

        assetString = GlobalStringData.Instance().xj[level];
        playerString = GlobalStringData.Instance().ࢷ[level];
        rideString = GlobalStringData.Instance().ࡿ[level];
        bossIdleString = GlobalStringData.Instance().xk[level];

        assertHs.Add(assetString);
        assertHs.Add(playerString);
        // Skips a duplicate path when both obstacle kinds share one asset.
        if (rideString != playerString){
            assertHs.Add(rideString);
        }
        assertHs.Add(bossIdleString);

        bossMoveSpeed = GlobalValueData.Instance().ࢡ;
        bossSpeed = GlobalValueData.Instance().zc;
        spawnInterval2 = GlobalValueData.Instance().ࡹ;
        spawnInterval = GlobalValueData.Instance().ࢨ;
        baseSpeed = PlatformManager.Instance().GetBaseSpeed();
        // Picks spawn count, obstacle chance and attack period for the starting life.
        endBossSpawn();
    }

    private void LoadBossAssets(){
        AssetLoadManager.Instance().LoadAssets(ref assertHs, OnFinish);

    }

    private void OnFinish(float progress){
        if (progress >= 1){
            bossPrefab = AssetBundleManager.Instance().GetAssetBundle(assetString).mainAsset as GameObject;
            firstObstacle = AssetBundleManager.Instance().GetAssetBundle(playerString).mainAsset as GameObject;
            bigObstacle = AssetBundleManager.Instance().GetAssetBundle(rideString).mainAsset as GameObject;
            player = AssetBundleManager.Instance().GetAssetBundle(bossIdleString).mainAsset as GameObject;
            mainBoss = (GameObject)GameObject.Instantiate(bossPrefab);
            mainBoss.layer = GameDef.ࣉ;
            mainRigid = mainBoss.GetComponent<Rigidbody>();
            // Pre-fills the pools with 8 stones and 4 big obstacles, each inactive and carrying a
            // BossController; createObjList grows a pool when all its entries are in use.
            for (int i = 0; i < 8; i++){
                GameObject go = (GameObject)GameObject.Instantiate(firstObstacle);
                go.SetActive(false);
                go.AddComponent<BossController>();
                stoneGos.Add(go);
            }
            for (int i = 0; i < 4; i++){
                GameObject go = (GameObject)GameObject.Instantiate(bigObstacle);
                go.SetActive(false);
                go.AddComponent<BossController>();
                dogGos.Add(go);
            }
            // The entry starts only after every asset is ready.
            BossEnterScene();
        }
    }

    public void StartRide() {
        // Reuses the mount if the opening left one; otherwise instantiates it from the idle asset.
        if (playerGameObj == null){
            playerGameObj = (GameObject)GameObject.Instantiate(player);
        }
        transform = playerGameObj.transform;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        // Keeps the fresh mount's x and y and sets its z to spawnInterval2; Update then moves it
        // down to spawnInterval.
        player1Pos = playerGameObj.transform.position;
        player1Pos.z = spawnInterval2;
        transform.position = player1Pos;
        Transform trans = FindChild(playerGameObj.transform, GameDef.ࣈ);
        modelTransform.parent = trans;
        modelTransform.localPosition = Vector3.zero;
    }

    private void stopRide() {
        DebugManager.Instance().Log("死亡下马");
        // Once detached, the model keeps its world position and no longer follows the mount.
        modelTransform.parent = null;
    }
    ////第一阶段动画，转身待机
    IEnumerator PlayOpeningIdle() {
        // After half a second, switches hero and boss to their next animations, unless ClearData
        // already removed the hero.
        yield return new WaitForSeconds(0.5f);
        if (openingHero != null) {
            openingHero.GetComponent<Animation>().Play(GameDef.ࡃ);
            mainAni.Play(GameDef.nm);
        }
    }

    public void Update(){
        if (isBossOpening) {
            // Each phase advances the mount to a z target, then changes animation and moves on.
            // Example at speed 8: -30 to -8 takes 2.75 s, -8 to -6 takes 0.25 s, and -6 to 40 at
            // 12 takes about 3.8 s.
            if (bossInitPhase == initstate) {
                initTimer += Time.deltaTime;
                if (player1Pos.z >= bossReachPos.z) {
                    bossInitPhase = movestate;
                    mainAni.Play(GameDef.ࡶ);
                }
                else {
                    player1Pos.z += Time.deltaTime * initSpeed;
                    transform.position = player1Pos;
                }

            }
            else if (bossInitPhase == movestate) {
                initTimer += Time.deltaTime;
                if (player1Pos.z >= bossRidePos.z) {
                    // The hero mounts here, on the same child as the boss. The follow-up
                    // coroutines run on LogicHelper because this class is not a MonoBehaviour.
                    Transform mount = FindChild(playerGameObj.transform, GameDef.ࣈ);
                    openingHero.transform.parent = mount;
                    openingHero.transform.localPosition = Vector3.zero;
                    openingHero.GetComponent<Animation>().Play(GameDef.ࢃ);
                    mainAni.Play(GameDef.nl);
                    initTimer = 0;
                    bossInitPhase = ridestate;
                    LogicHelper.Instance().StartCoroutine(PlayOpeningIdle());
                    LogicHelper.Instance().StartCoroutine(PlayerController.Instance().TurnStage2());
                }
                else {
                    player1Pos.z += Time.deltaTime * initSpeed;
                    transform.position = player1Pos;
                }
            }
            //// ride
            else if (bossInitPhase == ridestate) {
                initTimer += Time.deltaTime;
                if (player1Pos.z >= bossWinPos.z) {
                    mainAni.Play(GameDef.ࡶ);
                    initTimer = 0;
                    bossInitPhase = stopstate;
                }
                else {
                    player1Pos.z += Time.deltaTime * initSpeed * 1.5f;
                    transform.position = player1Pos;
                }
            }
        }
        // The fight branch needs a boss, a started fight and a player state other than -1.
        if (mainBoss == null || !hasBossStart || PlayerController.Instance().getState() == -1){
            return;
        }
        baseSpeed = PlatformManager.Instance().GetBaseSpeed();
        // Keeps the rigidbody awake while its object is moved through transforms.
        mainRigid.WakeUp();
        if (hasBossDead)
        {
            // After death, the detached model slides toward negative z at the ground's base speed
            // while the mount rides forward. Once the model reaches z -20, the fight is cleaned
            // up.
            bossPos = modelTransform.position;
            bossPos.z -= Time.deltaTime * PlatformManager.Instance().GetBaseSpeed();////沿着相对地面的slot方向走
            modelTransform.position = bossPos;
            player1Pos.z += Time.deltaTime * bossMoveSpeed;
            transform.position = player1Pos;
            if (bossPos.z <= -20f){
                BattleOver();
            }
           
        }else{
            if (!bossWaited){
                // During the approach the mount moves to lower z until clamped at spawnInterval.
                // timer is held at 0 so the first attack comes a full delayTime after arrival.
                player1Pos.z -= Time.deltaTime * bossMoveSpeed;
                if (player1Pos.z <= spawnInterval){
                    player1Pos.z = spawnInterval;
                    bossWaited = true;
                }
                transform.position = player1Pos;
                timer = 0;
            }
            else{
                timer += Time.deltaTime;
                if (timer >= delayTime){
                    // Subtracting keeps the overshoot: with delayTime 2 and timer 2.03, the next
                    // attack counts from 0.03.
                    timer -= delayTime;
                    LogicHelper.Instance().StartCoroutine(PlayAttack());
                }
            }
        }
    }

    IEnumerator PlayAttack(){
        ////动画
        mainAni.Play("attack"); //"attack"
        AudioManager.instance.PlayAudio(GameDef.ࢁ, false, false);
        yield return new WaitForSeconds(0.4f);
        // The fight may end or be cleared during the 0.4 s wait, so spawning is skipped then.
        if (mainBoss == null || hasBossDead){
            yield break;
        }
        createObjList();
    }

    private void createObjList() {
        int slot = 0;
        bool hasRelease = false;
        // Lanes are -1, 0 and 1, placed at x = slot * 2.
        slot = PlayerController.Instance().GetSlot();
        for (int i = 0; i < spawnCount; ++i) {
            // From the second stone on, the lane steps left or right with even odds and wraps: 1 +
            // 1 becomes -1, and -1 - 1 becomes 1.
            if (i > 0) {
                slot += Random.Range(0, 100) < 50 ? -1 : 1;
                if (slot > 1) {
                    slot = -1;
                }
                if (slot < -1) {
                    slot = 1;
                }
            }
            hasRelease = false;
            // Reuses the first inactive pooled stone, placed at the mount's z.
            foreach (GameObject go in stoneGos){
                if (!go.activeSelf){
                    go.SetActive(true);
                    Vector3 po = go.transform.position;
                    //马上的石头
                    po.z = player1Pos.z;
                    po.y = 1;
                    po.x = slot * 2;
                    go.transform.position = po;
                    hasRelease = true;
                    BossController pc = go.GetComponent<BossController>();
                    pc.SetObject(go, true, bossSpeed, 0);
                    break;
                }
            }
            // All stones are busy, so a new one is made and added, and the pool grows with demand.
            if (!hasRelease){
                GameObject go = (GameObject)GameObject.Instantiate(firstObstacle);
                Vector3 po = go.transform.position;
                po.z = player1Pos.z;
                po.y = 1;
                po.x = slot * 2;
                go.transform.position = po;
                BossController pc = go.AddComponent<BossController>();
                pc.SetObject(go, true, bossSpeed, 0);
                stoneGos.Add(go);
            }
        }
        // Integer Random.Range excludes its top, giving 1 to 99; with obstacleChance 30, a big
        // obstacle appears for 29 of the 99 values.
        if (Random.Range(1, 100) < obstacleChance){////障碍物出狗石头
            Vector3 obPo;
            hasRelease = false;
            // Integer Random.Range(-1, 2) yields -1, 0 or 1.
            slot = Random.Range(-1, 2);
            foreach (GameObject go in dogGos){
                if (!go.activeSelf){
                    go.SetActive(true);
                    obPo = go.transform.position;
                    // Placed one unit beyond the mount at x 0, with the lane offset slot * 2
                    // passed to SetObject.
                    obPo.z = player1Pos.z + 1;
                    obPo.y = 0;
                    obPo.x = 0;
                    go.transform.position = obPo;
                    BossController pc = go.GetComponent<BossController>();
                    pc.SetObject(go, false, 0, slot * 2);
                    hasRelease = true;
                    break;
                }
            }
            if (!hasRelease){
                Debug.Log("池满了");
                // No free big obstacle, so a new one is placed at the lane's x and pooled.
                GameObject go = (GameObject)GameObject.Instantiate(bigObstacle);
                obPo = go.transform.position;
                obPo.z = player1Pos.z + 1;
                obPo.y = 0;
                obPo.x = slot * 2;
                go.transform.position = obPo;
                BossController pc = go.AddComponent<BossController>();
                pc.SetObject(go, false, 0, 0);
                dogGos.Add(go);
            }
        }
    }
    ////Boss石头消灭后放回池子
    public void ReleaseObs(GameObject go)
    {
        // Deactivation is the whole release, since the pools find free entries by activeSelf.
        go.SetActive(false);
    }
    ////狗狗石头放回池子
    public void ReleaseBB(GameObject go){
        go.SetActive(false);
    }
    ////结束Boss个出现设置
    private void endBossSpawn() {
        // At zero life the fight ends through EndBoss(true), which leaves the retreat in Update to
        // call BattleOver.
        if (bossLife <= 0) {
            AchievementManager.Instance().NotifyAchievementChange(11, 1);
            EndBoss(true);
            return;
        }
        // Two life tiers pick spawn settings; life below the lower threshold keeps the previous
        // values.
        if (bossLife >= GlobalValueData.Instance().ࢁ)
        {
            obstacleChance = GlobalValueData.Instance().ࢧ;
            spawnCount = GlobalValueData.Instance().ࠆ;
            delayTime = GlobalValueData.Instance().za;
        }
        else if (bossLife < GlobalValueData.Instance().ࢁ && bossLife >= GlobalValueData.Instance().yy)
        {
            obstacleChance = GlobalValueData.Instance().ࢎ;
            spawnCount = GlobalValueData.Instance().yz;
            delayTime = GlobalValueData.Instance().zb;
        }
    }
    ////得到Boss的主体
    public Transform GetBossTransform() {
        return modelTransform;
    }
    ////清除数据
    private void ClearData() {
        // Reset so the next fight's mount approaches again before attacking.
        bossWaited = false;
        Object.Destroy(mainBoss);
        mainRigid = null;
        mainBoss = null;
        bossPrefab = null;
        firstObstacle = null;
        bigObstacle = null;
        mainAni = null;
        modelTransform = null;
        assertHs = new List<string>();
        // Replacing the lists after destroying their objects keeps later pool scans off destroyed
        // instances.
        foreach (GameObject item in stoneGos){
            Object.Destroy(item);
        }
        stoneGos = new List<GameObject>();
        foreach (GameObject item in dogGos){
            Object.Destroy(item);
        }
        dogGos = new List<GameObject>();
        // Unity's object truth test skips objects that are null or already destroyed.
        if (playerGameObj){
             Object.Destroy(playerGameObj);
        }
        playerGameObj = null;
        if (openingHero) {
            Object.Destroy(openingHero);
        }
        openingHero = null;
    }

    /// <summary>
    /// Depth-first search over all descendants; returns the first match in child order, or null if
    /// there is none.
    /// </summary>
    Transform FindChild(Transform parent, string name)  {
        for (int i = 0; i < parent.childCount; i++) {
            if (parent.GetChild(i).name == name) {
                return parent.GetChild(i);
            }
            Transform found = FindChild(parent.GetChild(i), name);
            if (found != null) {
                return found;
            }
        }
        return null;
    }
}
