/*
 * Runs the lane-running character: it spawns the skin, pet, shadow, skateboard and flight ride
 * from asset bundles, turns calls such as turnLeft, jump and slide into state flags, and moves the
 * runner in Update. InitController must run first to create the body, then StartGame runs Start to
 * set up jump physics and effect children. After that, either the opening sequence (StartMovie,
 * TurnStage2, MoveToRun and the opening walk in Update) or Begin puts the runner on its checkpoint
 * lane. Each Update raycasts for ground, advances the jump arc or fall, moves x toward the target
 * lane and times slides. It then writes the position to whichever object carries the runner:
 * board, flight ride or body.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VFS;

/// <summary>
/// Singleton that drives the runner. Its Update and FixedUpdate are called by PlatformManager,
/// because the class is not a MonoBehaviour.
/// </summary>
public class PlayerController
{
    /// <summary>
    /// Animation wrapper that InitController finds or adds on the skin; its Init runs there and
    /// again in Start.
    /// </summary>
    public AnimationController _playerAnimation;
    private Transform _transform;

    //玩家当前坐标
    private Vector3 _currentPos;

    //玩家变道目标坐标
    private Vector3 _specPos;

    //飞行目标高度
    private float _maxFlyHeight;

    //是否到达飞行目标高度
    private bool _flyTargetHeightArrive;

    //用来识别角色是否在运行中
    private bool _onGrounding = false;

    //左变道
    private bool _isTurnLeft = false;

    //右变道
    private bool _isTurnRight = false;

    //左右变道速度
    private float _turnSpeed;

    //上升速度
    private float _upSpeed;

    //下落速度
    private float _downSpeed;

    //滑行中
    private bool _isSlide = false;

    //滑行时间计数
    private float _curSildeCount = 0;

    //滑行时间
    private float slideCnt;

    //状态 -1挂了 0正常
    private int _deadStatus = 0;

    /// <summary>
    /// Lane index of the center lane; InitPosition assigns it when the checkpoint x is exactly 0.
    /// </summary>
    private static int _initState = 0;

    //上一次跳跃时的地面高度
    private float _lastFallY;

    //是否在飞行
    private bool _isFly = false;

    //车道间距
    private float _slotDistanceX = 2f;

    //飞行上升速度
    private float _upFlySpeed = 30f;

    //射线检测起点偏移
    private Vector3 _raycheckOffset = new Vector3(0, 14, 0);

    //宠物位置偏移
    private Vector3 _petPosOffset = new Vector3(0.8f, 1, -0.5f);

    //玩家当前车道
    private int _slotIndex = _initState;

    //地面检测层
    private int _groundLayerMask;

    //可用车道标记
    private int slotSet = 7;

    //开场起始位置
    private Vector3 _orginPos = new Vector3(2.8f, 0, -5.8f);

    //是否对准起跑线
    private bool _openingMoved = false;

    //对准起跑线上下z的比
    private float _openingRateZ;

    /// <summary>
    /// Rigidbody of the skin; FixedUpdate calls WakeUp on it every physics step.
    /// </summary>
    private Rigidbody _rigidbody;

    //滑板刚体
    private Rigidbody _skateboardRigidbody;

    //角色阴影
    static private GameObject _goShadow;

    //角色阴影Transform
    static private Transform _goShadowTransform;

    /// <summary>
    /// Scratch vectors: SetShadowObj seeds them from the spawned shadow, then
    /// UpdateShadowPosAndRotation overwrites them on every call and copies them back to the shadow
    /// transform.
    /// </summary>
    static private Vector3 _goShadowInitialPosition;
    static private Vector3 _goShadowInitialLocalScale;
    private CapsuleCollider _playerCollider;
    //角色磁石吸取物体特操
    private GameObject _goConllectionGold;
    //角色磁石吸取物体特操
    private GameObject _goMagnet;
    //角色保护罩 粒子特操
    private GameObject _goSheild;
    //角色破损 粒子特操
    private GameObject _goSheildBreak;
    //滑翔
    private GameObject _goGlide;
    //加速
    private ParticleSystem _goSpeedUp;
    //角色收到伤害 粒子特效
    private ParticleSystem _goWound;
    //角色滑板飞行 粒子特操
    private GameObject _goSkateboardFly;
    //角色射线检测
    private RaycastHit _getHit;
    //角色脚下地面高度
    private float _rayHitFootY;
    //射线检测距离
    private float _currentY;
    /// <summary>
    /// Full standing collider height, kept so AdjustColliderForSlide can restore it after a slide.
    /// </summary>
    private float _playerHeight;
    private GameObject _skateboardObj;
    private GameObject _skateboardPrefab;
    private GameObject _rideObj;
    private GameObject _petObj;
    private Transform _petTransform;
    private Animation _petAnimation;
    private string _petName;
    private bool _inPetInter;
    /// <summary>
    /// Bundle name kept between StartFly and its asynchronous OnFlyLoaded callback.
    /// </summary>
    private string _flyPrefabName;
    //角色根物体
    private GameObject _rootBody;
    /// <summary>
    /// While true, Update pins y to the ground height, slide returns early, and jump returns early
    /// unless forced; SetCloseFloor switches between the slide and run animations.
    /// </summary>
    public bool _closeFloor = false;
    private bool _isInOpening = false;
    private float _floatHeight = 0;
    /// <summary>
    /// Created lazily by Instance; all runner state lives in this one object.
    /// </summary>
    private static PlayerController _instance = null;
    private Quaternion _lastRotate;
    /// <summary>
    /// Kind of the current jump; IsHighJump and slide read it while _jumpAgainStatus is set.
    /// </summary>
    private JumpType _jumpType = JumpType.jump_type_normal;
    private bool _jumpWithSpeed = false;
    private bool _isInRide = false;
    private bool _inAirPortal = false;
    /// <summary>
    /// Seconds since the current jump or fall began; both the jump arc and the fall speed are
    /// computed from it, so jump, EndFly and running off a ledge reset it to 0.
    /// </summary>
    private float _fallingTime = 0.0f;
    /// <summary>
    /// Running time counted toward the next SpecRun flourish; jump, slide and Dead zero it.
    /// </summary>
    private float _idleActionCheckTimer;
    private float _idlePetTimer;
    /// <summary>
    /// Jump physics set in Start: _jumpSpeed is the launch speed of the active jump,
    /// _jumpSpeedSecond and _jump1HighSpeedY are launch speeds for the two spring jumps, and
    /// _fallingAcc is the negative gravity the arc uses.
    /// </summary>
    private float _jumpSpeed;
    private float _jumpSpeedSecond;
    private float _jump1HighSpeedY;
    private float _fallingAcc;
    /// <summary>
    /// True from jump until Update lands the arc. While it is set, further jumps are refused and
    /// lane changes play no animation. A slide call only queues a slide, and only after a normal
    /// jump.
    /// </summary>
    private bool _jumpAgainStatus = false;
    /// <summary>
    /// Set when ground is reached; inAir returns its inverse, and Update's free-fall branch runs
    /// while it is false.
    /// </summary>
    private bool _isGounding = false;
    /// <summary>
    /// Slide timing record; slide stores the slide duration in it.
    /// </summary>
    private CoroutineData _cd;
    /// <summary>
    /// Set when slide is called during a normal jump: the rest of the arc uses doubled gravity and
    /// landing starts a slide instead of a run.
    /// </summary>
    private bool _onFallingAndSlide = false;
    public static PlayerController Instance()
    {
        if (_instance == null)
        {
            _instance = new PlayerController();
        }
        return _instance;
    }
    public UnityEngine.Transform GetTransform()
    {
        return _transform;
    }
    //获取角色
    public void InitController(string skinname)
    {
        // The skin's bundle must already be loaded in AssetBundleManager; the instance becomes the
        // root whose transform, rigidbody, collider and animation the rest of the class drives.
        _rootBody = GameObject.Instantiate((VFS.AssetBundleManager.Instance().GetAssetBundle(skinname).mainAsset as UnityEngine.GameObject)) as UnityEngine.GameObject;
        _rayHitFootY = 0;
        _deadStatus = 0;
        _transform = _rootBody.transform;
        _lastRotate = _transform.rotation;
        _rigidbody = _rootBody.GetComponent<Rigidbody>();
        //登录后位置此处不可删除
        _specPos = _transform.position;
        _currentPos = _specPos;
        _playerCollider = _rootBody.GetComponent<CapsuleCollider>();
        _playerHeight = _playerCollider.height;
        // The slide collider is half the standing height, e.g. a 2-unit collider slides at 1.
        _floatHeight = _playerHeight / 2;
        _playerAnimation = _rootBody.GetComponent<AnimationController>();
        if (_playerAnimation == null) _playerAnimation = _rootBody.AddComponent<AnimationController>();
        _playerAnimation.Init();
        // InitPosition then moves the body to the checkpoint, replacing the position captured just
        // above.
        InitPosition();
        UpdateShadowPosAndRotation();
    }
    public void InitPet(string prefabName, bool spec = false)
    {
        _inPetInter = spec;
        // If the same pet is already spawned, it is reused and only its particle children are
        // refreshed; otherwise the old pet is dropped and the new bundle loads asynchronously.
        if (_petName == prefabName && null != _petObj)
        {
            _petObj.SetActive(true);
            ParticleSystem[] particles = _petObj.GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < particles.Length; ++i)
            {
                // Pet particles are shown only when spec is true.
                particles[i].gameObject.SetActive(_inPetInter);
            }
        }
        else
        {
            ClearPet();
            _petName = prefabName;
            List<string> assets = new List<string>();
            assets.Add(_petName);
            AssetLoadManager.Instance().LoadAssets(ref assets, OnPetLoaded);
        }
    }
    public void ClearPet()
    {
        if (_petObj != null)
        {
            GameObject.Destroy(_petObj);
        }
        _petObj = null;
    }
    private void OnPetLoaded(float process)
    {
        // The loader reports progress; the pet is built only at completion, and any existing
        // instance is cleared first so a single pet object is held.
        if (process >= 1f)
        {
            ClearPet();
            _petObj = GameObject.Instantiate((VFS.AssetBundleManager.Instance().GetAssetBundle(_petName).mainAsset as UnityEngine.GameObject)) as UnityEngine.GameObject;
            _petAnimation = _petObj.GetComponentInChildren<UnityEngine.Animation>();
            // Run loops on layer 0 and idle plays once on layer 1, so a CrossFade to idle from
            // UpdatePetAFK overrides the run while it plays and the run shows again after it ends.
            _petAnimation.Play(GameDef.ACTION_RUN);
            _petAnimation[GameDef.ACTION_RUN].wrapMode = WrapMode.Loop;
            _petAnimation[GameDef.ACTION_RUN].layer = 0;
            _petAnimation[GameDef.ACTION_IDLE].wrapMode = WrapMode.Once;
            _petAnimation[GameDef.ACTION_IDLE].layer = 1;
            _petTransform = _petObj.transform;
            Quaternion rotate = _petTransform.rotation;
            rotate.y = 180;
            _petTransform.rotation = rotate;
            // Initial placement at the offset in world space; UpdatePetAFK later follows the
            // offset relative to the runner.
            _petTransform.position = _petPosOffset;
            ParticleSystem[] particles = _petObj.GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < particles.Length; ++i)
            {
                particles[i].gameObject.SetActive(_inPetInter);
            }
        }
    }
    /// <summary>
    /// Called from StartGame after InitController, since it needs _playerAnimation and _transform
    /// to exist.
    /// </summary>
    private void Start()
    {
        // Ground raycasts in CheckGround hit only the layers whose bits are set in this mask.
        _groundLayerMask = 0x100;
        _playerAnimation.Init();
        _playerAnimation.setRunSpeed(1.0f);
        if (InfiniteAssetManager.Instance().IsInSelect() == false)
        {
            _playerAnimation.run();
        }
        _cd = new CoroutineData();
        _turnSpeed = GlobalValueData.Instance().runningSpeedZ;
        // Gravity is chosen so a normal jump peaks at flyHeight after flyTime: a = -2H/T² and v =
        // -aT = 2H/T. For H 2 and T 0.5, a is -16 and v is 8, so y = 8t - 8t² peaks at 2 when t is
        // 0.5 and lands when t is 1.
        _fallingAcc = -GlobalValueData.Instance().flyHeight * 2f / (GlobalValueData.Instance().flyTime * GlobalValueData.Instance().flyTime);
        _downSpeed = _fallingAcc;
        _upSpeed = -_fallingAcc * GlobalValueData.Instance().flyTime;
        _jumpSpeed = _upSpeed;
        // Launch speed sqrt(2·h·(-a)) for a peak of h = EffectValue1/100 under normal gravity;
        // with EffectValue1 400 and a of -16, it gives sqrt(128) ≈ 11.3.
        _jumpSpeedSecond = -Mathf.Sqrt(2f * NpcData.Instance().GetTemplate(5).EffectValue1 / -_fallingAcc / 100f) * _fallingAcc;
        // Spring jump 2 launches 2.2 times faster under the same gravity, so it rises 2.2² ≈ 4.84
        // times as high and takes 2.2 times as long to peak.
        _jump1HighSpeedY = _upSpeed * 2.2f;
        slideCnt = GlobalValueData.Instance().slideTime;
        SetupGO();
        List<string> assets = new List<string>();
        assets.Add("media/Entity/Hero/Ride_01.dat");
        // The skateboard prefab loads in the background; OnSkateboardLoaded sets _skateboardPrefab
        // only when loading completes, and StartRide instantiates from it.
        AssetLoadManager.Instance().LoadAssets(ref assets, OnSkateboardLoaded);
        // After Clear, a new game starts with no jump, turn, slide, flight or ride flag set and
        // with death status 0.
        Clear();
    }
    private void OnSkateboardLoaded(float progress)
    {
        if (progress >= 1f)
        {
            _skateboardPrefab = (VFS.AssetBundleManager.Instance().GetAssetBundle("media/Entity/Hero/Ride_01.dat").mainAsset as GameObject);
        }
    }
    private void SetupGO()
    {
        // Effect children are found by name anywhere under the skin and their particles are
        // stopped; the wound and speed-up particles come from the camera instead.
        _goConllectionGold = FindChildGO(GameDef.CHILD_COLLECTIONGOLD);
        _goMagnet = FindChildGO(GameDef.CHILD_MAGNET);
        HideParticleSystem(_goMagnet);
        _goSheild = FindChildGO(GameDef.CHILD_SHEIELD);
        HideParticleSystem(_goSheild);
        _goSheildBreak = FindChildGO(GameDef.CHILD_SHEILDBREAK);
        HideParticleSystem(_goSheildBreak);
        _goSkateboardFly = FindChildGO(GameDef.CHILD_SKATEBOARDFLY);
        HideParticleSystem(_goSkateboardFly);
        _goGlide = FindChildGO(GameDef.CHILD_GLIDE);
        HideParticleSystem(_goGlide);
        _goWound = CameraController.instance.GetParticleByName(GameDef.PARTICLE_WOUND);
        if (_goWound)
        {
            _goWound.Stop();
        }
        _goSpeedUp = CameraController.instance.GetParticleByName(GameDef.PARTICLE_SPEEDUP);
        if (_goSpeedUp)
        {
            _goSpeedUp.Stop();
        }
    }
    public void SetSlot(int flag)
    {
        // flag is the lane bitmask that isWillDirty tests.
        slotSet = flag;
    }
    private GameObject FindChildGO(string name)
    {
        return GetChild(_transform, name).gameObject;
    }
    private void ShowParticleSystem(GameObject go)
    {
        if (go)
        {
            // GetComponentsInChildren without true skips inactive objects, so particles under an
            // inactive object are not played; this is why PlaySheild activates the shield before
            // calling this.
            ParticleSystem[] particles = go.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem ps in particles)
            {
                ps.Play();
            }
        }
    }
    private void HideParticleSystem(GameObject go)
    {
        if (go)
        {
            ParticleSystem[] particles = go.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem ps in particles)
            {
                ps.Stop();
            }
        }
    }
    public void PlayGoldCollcection()
    {
        ShowParticleSystem(_goConllectionGold);
    }
    public void PlayMagnet()
    {
        ShowParticleSystem(_goMagnet);
    }
    public void StopMagnet()
    {
        HideParticleSystem(_goMagnet);
    }
    public void PlaySheild()
    {
        if (_goSheild)
        {
            _goSheild.SetActive(true);
        }
        ShowParticleSystem(_goSheild);
    }
    public void StopSheild()
    {
        HideParticleSystem(_goSheild);
        if (_goSheild)
        {
            _goSheild.SetActive(false);
        }
    }
    public void PlaySheildBreak()
    {
        ShowParticleSystem(_goSheildBreak);
    }
    public void StopSheildBreak()
    {
        HideParticleSystem(_goSheildBreak);
    }
    public void PlayGlide()
    {
        ShowParticleSystem(_goGlide);
    }
    public void StopGlide()
    {
        HideParticleSystem(_goGlide);
    }
    public void PlayDouble()
    {
    }
    public void StopDouble()
    {
    }
    public void PlaySpeedUp()
    {
        if (_goSpeedUp)
        {
            _goSpeedUp.Play();
        }
    }
    public void StopSpeedUp()
    {
        if (_goSpeedUp)
        {
            _goSpeedUp.Stop();
        }
    }
    public void PlayWound()
    {
        //红屏
        if (_goWound)
        {
            _goWound.Play();
        }
        _playerAnimation.Wound();
        // DoWound stops the wound particle 0.3 seconds later; the coroutine runs on LogicHelper
        // because this class has no component of its own to run it.
        LogicHelper.Instance().StartCoroutine(DoWound());
    }
    public IEnumerator DoWound()
    {
        yield return new WaitForSeconds(0.3f);
        StopWound();
    }
    public void StopWound()
    {
        if (_goWound)
        {
            _goWound.Stop();
        }
    }
    //将影子显示出来
    public void SetShadowObj()
    {
        // The first call spawns the shadow from its bundle and records its starting transform;
        // later calls only reactivate it. The fields are static, so the shadow persists until
        // UnloadAsset destroys it.
        if (_goShadow == null)
        {
            _goShadow = (GameObject)GameObject.Instantiate(VFS.AssetBundleManager.Instance().GetAssetBundle(GlobalStringData.Instance().ShadowPath).mainAsset);
            _goShadowTransform = _goShadow.transform;
            _goShadowInitialPosition = _goShadowTransform.position;
            _goShadowInitialLocalScale = _goShadowTransform.localScale;
        }
        else
        {
            _goShadow.SetActive(true);
        }
    }
    private void InitPosition()
    {
        _transform.localPosition = Vector3.zero;
        _transform.localRotation = Quaternion.identity;
        // Only the checkpoint's x and y are used; z is forced to 0.
        Vector3 chkPos = CheckPointManager.Instance().GetCheckPoint();
        _currentPos = chkPos;
        _currentPos.z = 0;
        _transform.position = _currentPos;
        // The lane index comes from the sign of x: negative gives lane -1 and positive gives lane
        // 1.
        if (_currentPos.x == 0)
        {
            _slotIndex = _initState;
        }
        else if (_currentPos.x < 0)
        {
            _slotIndex = -1;
        }
        else
        {
            _slotIndex = 1;
        }
        _lastRotate = _transform.rotation;
        _lastRotate.y = 0f;
        _transform.rotation = _lastRotate;
    }
    public void InitSlot()
    {
        // 7 sets all three lane bits, so every lane is allowed.
        slotSet = 7;
    }
    public void StartGame(bool forMovie = false)
    {
        // Start recomputes the physics values and reloads the skateboard on each game; forMovie
        // selects the opening sequence instead of placing the runner at once.
        Start();
        CameraController.instance.startGame(_transform);
        if (forMovie)
        {
            StartMovie();
        }
        else
        {
            Begin();
        }
    }
    private void StartMovie()
    {
        if (_petObj)
        {
            _petObj.SetActive(false);
        }
        if (_goShadow)
        {
            _goShadow.SetActive(false);
        }
        // While _isInOpening is set, Update performs only the opening walk and then returns.
        _isInOpening = true;
        _openingMoved = false;
        BossManager.Instance().StartOpening();
        _currentPos = _orginPos;
        _transform.position = _currentPos;
        // The runner is turned sideways for the opening stand; the opening turn and MoveToRun
        // later set the running yaw.
        _transform.Rotate(Vector3.up, 90f);
        _playerAnimation.OpenStand();
        CameraController.instance.SetSmoothMoveTime(0.15f);
        CameraController.instance.SetConfig(GameDef.CAMARE_CONFIG_OPENING);
        CameraController.instance.SetOpening(true);
        AudioManager.instance.PlayAudio(GameDef.SOUND_OPENING_FX, false, false);
    }
    /// <summary>
    /// 开场转身之后镜头拉出来，否则镜头看不到转身
    /// </summary>
    /// <returns></returns>
    public IEnumerator TurnStage2()
    {
        yield return new WaitForSeconds(0.5f);
        // Skipped if Begin already ended the opening during the wait.
        if (_isInOpening)
        {
            _playerAnimation.OpenTurn(onOpenTurnEnd);
            CameraController.instance.lookAtPlayer = true;
            CameraController.instance.lookAtTf = _transform;
        }
    }
    private void onOpenTurnEnd()
    {
        Debug.Log("第二阶段");
        // Running and the walk setup happen only after the turn animation reports that it has
        // finished.
        run();
        LogicHelper.Instance().StartCoroutine(MoveToRun());
    }
    IEnumerator MoveToRun()
    {
        yield return new WaitForEndOfFrame();
        _transform.eulerAngles = new Vector3(0, -6, 0);
        _currentPos = _transform.position;
        _currentPos.x -= 0.1448f;
        _currentPos.z += 0.5432f;
        _transform.position = _currentPos;
        _openingMoved = true;
        // Ratio x/z at the start of the walk. Update adds 4·dt to z and 4·dt·ratio to x, which
        // keeps x/z fixed so both reach 0 together. From x 2 and z -4 the ratio is -0.5: z rises 4
        // and x falls 2 per second, arriving after one second.
        _openingRateZ = _transform.position.x / _transform.position.z;
    }
    public void Begin()
    {
        if (_petObj)
        {
            _petObj.SetActive(true);
        }
        if (_goShadow)
        {
            _goShadow.SetActive(true);
        }
        // One second later the camera smoothing drops to 0.03, after the 0.06 set by Clear and the
        // 0.15 set by StartMovie.
        LogicHelper.Instance().StartCoroutine(RemovePower());
        InitPosition();
        run();
        CameraController.instance.SetConfig(GameDef.CAMARE_CONFIG_LOBBY);
        CameraController.instance.lookAtPlayer = false;
        _deadStatus = 0;
        // Only on the opening path, the play logic, boss and camera are told that the opening is
        // over.
        if (_isInOpening)
        {
            _isInOpening = false;
            PlayLogic.Instance().EndOpening();
            BossManager.Instance().EndOpening();
            CameraController.instance.SetOpening(false);
        }
    }
    IEnumerator RemovePower()
    {
        yield return new WaitForSeconds(1f);
        CameraController.instance.SetSmoothMoveTime(0.03f);
    }
    public void run()
    {
        // Has no effect during death or on a closed floor, so landings and slide endings cannot
        // restart the run animation then.
        if (_closeFloor || _deadStatus == -1)
        {
            return;
        }
        _playerAnimation.run();
        _onGrounding = true;
    }
    public void jump(JumpType type = JumpType.jump_type_normal, int h = 0, int s = 0, bool forceExec = false)
    {
        // In tutorial mode, the jump works only when the tutorial expects it and not while
        // isPlaying; a matching jump also resumes the guide map.
        if (PlayLogic.Instance().isGuideStatus)
        {
            if (PlayLogic.Instance().isPlaying)
                return;
            if (!TutorialManager.Instance().IsCurOperateWork(TutorialOperate.Jump))
                return;
            PlayLogic.Instance().GuideMapContinue();
        }
        if (forceExec == false)
        {
            // Unless forced, a jump is refused while airborne, flying, on a closed floor, or while
            // sliding with _jumpWithSpeed set.
            if (_isSlide && _jumpWithSpeed || (_jumpAgainStatus || _isFly || _closeFloor))
            {
                return;
            }
        }

        switch (type)
        {
            case JumpType.jump_type_normal:
                _jumpSpeed = _upSpeed;
                _playerAnimation.jump();
                AudioManager.instance.PlayAudio(GameDef.SOUND_JUMP, false, false);
                break;
            case JumpType.jump_type_high1:
                // h is the peak height in hundredths, and s sets the time to peak as s1 = s /
                // baseSpeed / 200. With h 300, s 2000 and base speed 10, s1 is 1, so gravity is -6
                // and the launch speed is 6, peaking at 3 after one second. This gravity stays in
                // _fallingAcc until Update lands the arc and restores _downSpeed.
                float h1 = h / 100f;
                float s1 = s / PlatformManager.Instance().GetBaseSpeed() / 200f;
                _fallingAcc = (-h1) * 2 / (s1 * s1);
                _jumpSpeedSecond = (-_fallingAcc) * s1;
                _jumpSpeed = _jumpSpeedSecond;
                _playerAnimation.Bounce();
                AudioManager.instance.PlayAudio(GameDef.SOUND_JUMP_SPRING, false, false);
                break;
            case JumpType.jump_type_high2:
                _jumpSpeed = _jump1HighSpeedY;
                _playerAnimation.Bounce();
                AudioManager.instance.PlayAudio(GameDef.SOUND_JUMP_SPRING, false, false);
                break;
        }
        _jumpType = type;
        //是否跳跃
        _jumpAgainStatus = true;
        _onGrounding = false;
        _idleActionCheckTimer = 0;
        _fallingTime = 0;
        // The arc is measured from the ground height at take-off: y = _lastFallY + v·t + ½·a·t².
        _lastFallY = _rayHitFootY;
        // StopSlide cancels a slide without starting the run animation, so the jump or bounce
        // animation chosen above stays.
        StopSlide();
    }
    public void Dead(DeadType type = DeadType.type_normal)
    {
        // -1 makes Update run only the death fall and makes run do nothing.
        _deadStatus = -1;
        AudioManager.instance.PlayAudio(GameDef.SOUND_DIE, false, false);
        _playerAnimation.gameOver(type);
        _onGrounding = false;
        _idleActionCheckTimer = 0;
        // EndSlide with noRun restores the collider without the run animation; CheckGround
        // refreshes the ground height that the death fall lands on.
        EndSlide(true, true);
        CheckGround();
    }
    public void StartFly(string prefabName, int cmh)
    {
        // A flight height equal to template 18's EffectValue1 marks the portal flight, which
        // switches scene now and unloads that scene group in EndFly.
        this._inAirPortal = cmh == NpcData.Instance().GetTemplate(18).EffectValue1;
        if (_inAirPortal)
        {
            DisplayManager.Instance().SwitchScene(GameDef.SCENE_KEY_DESSERT);
        }
        // The target is cmh hundredths above the current ground: cmh 500 over ground 0 gives 5,
        // which Update climbs at 30 units per second in about 0.17 s.
        _maxFlyHeight = cmh / 100.0f + _rayHitFootY;
        _flyPrefabName = prefabName;
        List<string> assets = new List<string>();
        assets.Add(prefabName);
        // Flight state begins only in OnFlyLoaded, so the runner keeps its ground behaviour until
        // the bundle finishes loading.
        AssetLoadManager.Instance().LoadAssets(ref assets, OnFlyLoaded);
        DebugManager.Instance().Log("开始飞行" + PlatformManager.Instance().GetCurRunDistance());
        AudioManager.instance.PlayAudio(GameDef.SOUND_TAKE_OFF_WITH_FLAY, false, false);
    }
    private void OnFlyLoaded(float process)
    {
        if (process >= 1f)
        {
            if (_rideObj == null)
            {
                _rideObj = GameObject.Instantiate((VFS.AssetBundleManager.Instance().GetAssetBundle(_flyPrefabName).mainAsset as UnityEngine.GameObject)) as UnityEngine.GameObject;
            }
            _rideObj.transform.localPosition = Vector3.zero;
            _rideObj.transform.localRotation = Quaternion.identity;

            Transform trans = GetChild(_rideObj.transform, GameDef.CHILD_RIDE_PARENT);
            // The body becomes a child of the ride's mount point, and from then on Update moves
            // _rideObj instead of the body.
            _transform.parent = trans;
            _transform.localPosition = Vector3.zero;
            _playerAnimation.StartFly(_inAirPortal);
            _isFly = true;
            _flyTargetHeightArrive = false;
            _isGounding = false;
            // Any jump in progress is dropped; the climb in Update replaces it.
            _jumpAgainStatus = false;
            if (!_inAirPortal)
            {
                PlaySpeedUp();
            }
        }
    }
    public void EndFly()
    {
        DebugManager.Instance().Log("结束飞行" + PlatformManager.Instance().GetCurRunDistance());
        _isFly = false;
        _flyTargetHeightArrive = false;
        // After detaching, a zero localPosition puts the body at the world origin until the next
        // Update writes _currentPos to it.
        _transform.parent = null;
        _transform.localPosition = Vector3.zero;
        _transform.localRotation = Quaternion.identity;
        if (_rideObj)
        {
            GameObject.Destroy(_rideObj);
        }
        _playerAnimation.EndRide();
        _playerAnimation.jump();
        // With _fallingTime at 0, the descent in Update's fall branch starts from zero speed.
        _fallingTime = 0;
        if (_inAirPortal)
        {
            PlatformManager.Instance().UnloadSence(MapPreLoadData.Instance().GetDataByGroup(GameDef.SCENE_GROUP_DESSERT));
            ObstacleManager.Instance().UnloadSence(MapPreLoadData.Instance().GetDataByGroup(GameDef.SCENE_GROUP_DESSERT));
        }
        if (!_inAirPortal)
        {
            StopSpeedUp();
        }
    }
    public void StartRide()
    {
        DebugManager.Instance().Log("开始骑行" + PlatformManager.Instance().GetCurRunDistance());
        AudioManager.instance.PlayAudio(GameDef.SOUND_TAKE_OFF_WITH_SKATEBOARD, false, false);
        if (_skateboardObj == null)
        {
            // Needs _skateboardPrefab from the load started in Start.
            _skateboardObj = GameObject.Instantiate(_skateboardPrefab) as UnityEngine.GameObject;
        }
        _skateboardRigidbody = _skateboardObj.GetComponent<Rigidbody>();
        _skateboardObj.transform.localPosition = Vector3.zero;
        _skateboardObj.transform.localRotation = Quaternion.identity;

        Transform trans = GetChild(_skateboardObj.transform, GameDef.CHILD_RIDE_PARENT);
        // As with flight, the body hangs from the board's mount point and Update moves the board.
        _transform.parent = trans;
        _transform.localPosition = Vector3.zero;
        _playerAnimation.StartRide();
        _isInRide = true;
        PlaySpeedUp();
    }
    public void EndRide()
    {
        DebugManager.Instance().Log("结束飞行" + PlatformManager.Instance().GetCurRunDistance());
        _isInRide = false;
        _transform.parent = null;
        _transform.localPosition = Vector3.zero;
        _transform.localRotation = Quaternion.identity;
        if (_skateboardObj)
        {
            GameObject.Destroy(_skateboardObj);
        }
        // Unlike EndFly, there is no fall here: the runner returns straight to running.
        _playerAnimation.EndRide();
        _playerAnimation.run();
        StopSpeedUp();
    }
    public bool IsHighJump()
    {
        // True only during a spring jump, not during a normal jump or after landing.
        return _jumpAgainStatus && _jumpType != JumpType.jump_type_normal;
    }
    public bool IsFlyOrRide()
    {
        return _isFly || _isInRide;
    }
    public bool IsFly()
    {
        return _isFly;
    }
    //变道按键限制的判断方法
    private bool isWillDirty(int diff)
    {
        // Returns true when the move must be blocked. The lane plus diff maps -1, 0 and 1 onto
        // 0..2, and bit 2-curIndex of slotSet must be set: lane -1 is bit value 4, lane 0 is 2 and
        // lane 1 is 1. Moving left from lane 0 with slotSet 3 tests bit 4, which is clear, so the
        // move is blocked; with 7 it is allowed.
        int curIndex = _slotIndex + diff + 1;
        if (curIndex < 0 || curIndex > 2)
        {
            return true;
        }
        int index = 1 << (2 - curIndex);
        if ((index & slotSet) != 0)
        {
            return false;
        }
        return true;
    }
    //左切车道
    public void turnLeft()
    {
        if (PlayLogic.Instance().isGuideStatus)
        {
            if (PlayLogic.Instance().isPlaying)
                return;
            if (!TutorialManager.Instance().IsCurOperateWork(TutorialOperate.ChangeLineLeft))
                return;
            PlayLogic.Instance().GuideMapContinue();
        }
        // Refused while already turning left, from the leftmost lane, into a disallowed lane, or
        // with _jumpWithSpeed set. A right turn in progress is overridden, so the runner reverses
        // from its current x.
        if (_isTurnLeft || _slotIndex <= -1 || isWillDirty(-1))
        {
            return;
        }
        if (_jumpWithSpeed)
        {
            return;
        }
        _isTurnLeft = true;
        _isTurnRight = false;
        _slotIndex--;
        // The target x is 2 units per lane, e.g. lane -1 is x -2; Update moves toward it at
        // _turnSpeed.
        _specPos.x = _slotDistanceX * _slotIndex;
        // A lane change force-ends any slide.
        EndSlide(true, false);
        // In the air, in flight or on a closed floor, the lane change is silent and keeps the
        // current animation.
        if (!_jumpAgainStatus && !_isFly && !_closeFloor)
        {
            AudioManager.instance.PlayAudio(GameDef.SOUND_SWITCH_TRACK, false, false);
            _playerAnimation.leftJump();
        }
    }
    //右切车道
    public void turnRight()
    {
        if (PlayLogic.Instance().isGuideStatus)
        {
            if (PlayLogic.Instance().isPlaying)
                return;
            if (!TutorialManager.Instance().IsCurOperateWork(TutorialOperate.ChangeLineRight))
                return;
            PlayLogic.Instance().GuideMapContinue();
        }
        // Mirror of turnLeft, with the rightmost lane 1 as the limit.
        if (_isTurnRight || _slotIndex >= 1 || isWillDirty(1))
        {
            return;
        }
        if (_jumpWithSpeed)
        {
            return;
        }
        _isTurnRight = true;
        _isTurnLeft = false;
        _slotIndex++;
        _specPos.x = _slotDistanceX * _slotIndex;
        EndSlide(true, false);
        if (!_jumpAgainStatus && !_isFly && !_closeFloor)
        {

            AudioManager.instance.PlayAudio(GameDef.SOUND_SWITCH_TRACK, false, false);
            _playerAnimation.rightJump();
        }
    }
    public void FixedUpdate()
    {
        if (_rigidbody != null)
        {
            // Both rigidbodies are woken on every physics step, so neither is left asleep while
            // positions are set directly.
            _rigidbody.WakeUp();
        }
        if (_skateboardRigidbody != null)
        {
            _skateboardRigidbody.WakeUp();
        }
    }
    //检测脚下地面
    private void CheckGround()
    {
        // The ray starts 14 units above the body and runs downward with no length limit; a miss
        // leaves _rayHitFootY at its previous value.
        if (Physics.Raycast(_transform.position + _raycheckOffset, -_transform.up, out _getHit, float.PositiveInfinity, _groundLayerMask))
        {
            _currentY = _getHit.distance;
            _rayHitFootY = _getHit.point.y;
            // Counts as grounded when the hit lies within just under half the collider height of
            // the ray start.
            if (_getHit.distance <= _playerCollider.height / 2.0f - 0.0001f)
            {
                _isGounding = true;
                if (_isSlide)
                {
                    EndSlide(true, false);
                }
            }
            // Ground lower than the runner while still marked grounded means the runner ran off a
            // ledge, so a fall begins with _fallingTime reset.
            if (_rayHitFootY < _currentPos.y && _isGounding)
            {
                _isGounding = false;
                _fallingTime = 0;
            }
        }
    }
    public void SetCloseFloor(bool closeFloor)
    {
        _closeFloor = closeFloor;
        if (_closeFloor)
        {
            _playerAnimation.slide(true);
        }
        else
        {
            _playerAnimation.run();
        }
    }
    public void Update()
    {
        UpdatePetAFK();
        // UpdatePetAFK runs first so the pet keeps idling even with no body, during the opening,
        // after death or while selecting.
        if (_rootBody == null)
        {
            return;
        }
        if (_isInOpening)
        {
            if (_openingMoved)
            {
                // Opening walk towards the origin. Begin runs once the runner is within 0.1 units
                // of it or has stepped past it.
                _currentPos = _transform.position;
                _currentPos.z += Time.deltaTime * 4;
                _currentPos.x += Time.deltaTime * 4 * _openingRateZ;
                if (Vector3.Distance(_currentPos, Vector3.zero) < 0.1f || _currentPos.z >= 0)
                {
                    _openingMoved = false;
                    Begin();
                }
                _transform.position = _currentPos;
            }
            return;
        }
        // After death only gravity applies, with no lane or slide handling; the fall moves the
        // board when riding and the body otherwise.
        if (_deadStatus == -1)
        {
            if (!_isGounding)
            {
                // Fall speed a·t is applied over dt, as in the live fall; the fall stops once y
                // reaches the last raycast ground height.
                _currentPos.y += _fallingAcc * _fallingTime * Time.deltaTime;
                if (_currentPos.y <= _rayHitFootY)
                {
                    _currentPos.y = _rayHitFootY;
                    _isGounding = true;
                }
                else
                {
                    if (_isInRide)
                    {
                        _skateboardObj.transform.position = _currentPos;
                    }
                    else
                    {
                        _transform.position = _currentPos;
                    }
                    _fallingTime += Time.deltaTime;
                }
            }
            return;
        }
        if (InfiniteAssetManager.Instance().IsInSelect())
        {
            return;
        }
        //角色跑步动画组件
        if (_onGrounding && !_isFly && !_isInRide && !_closeFloor)
        {
            _idleActionCheckTimer += Time.deltaTime;
            // Subtracting the interval keeps the leftover time, so flourishes stay on schedule
            // even when a frame overshoots.
            if (_idleActionCheckTimer >= GlobalValueData.Instance().specActionCheckTime)
            {
                _idleActionCheckTimer -= GlobalValueData.Instance().specActionCheckTime;
                _playerAnimation.SpecRun();
            }
        }
        if (_isFly && !_flyTargetHeightArrive)
        {
            // Climbs at 30 units per second up to the target height and then holds there.
            _currentPos.y += Time.deltaTime * _upFlySpeed;
            if (_currentPos.y >= _maxFlyHeight)
            {
                _currentPos.y = _maxFlyHeight;
                _flyTargetHeightArrive = true;
            }
        }
        // Ground is sampled after the flight climb and before the jump arc, so the landing test
        // below uses this frame's ground height.
        CheckGround();
        float turnStep = _turnSpeed * Time.deltaTime;
        if (_jumpAgainStatus)
        {
            _fallingTime += Time.deltaTime;
            if (_onFallingAndSlide)
            {
                // Same arc with the gravity term doubled, so a slide queued mid-jump brings the
                // runner down sooner.
                _currentPos.y = _lastFallY + _jumpSpeed * _fallingTime + 0.5f * _fallingAcc * _fallingTime * _fallingTime * 2;
            }
            else
            {
                _currentPos.y = _lastFallY + _jumpSpeed * _fallingTime + 0.5f * _fallingAcc * _fallingTime * _fallingTime;
            }
            // On landing, y snaps to the ground and normal gravity returns, undoing a spring
            // jump's custom value. Then either the queued slide or running resumes.
            if (_currentPos.y <= _rayHitFootY)
            {
                _currentPos.y = _rayHitFootY;
                _jumpAgainStatus = false;
                _isGounding = true;
                _fallingAcc = _downSpeed;
                if (_onFallingAndSlide)
                {
                    _onFallingAndSlide = false;
                    slide();
                }
                else
                {
                    run();
                }
            }
        }
        else if (!_isGounding && !_isFly)
        {
            // The fall speed grows with the accumulated _fallingTime, and each frame moves the
            // runner by that speed until it reaches ground.
            _currentPos.y += _fallingAcc * _fallingTime * Time.deltaTime;
            if (_currentPos.y <= _rayHitFootY)
            {
                _currentPos.y = _rayHitFootY;
                _isGounding = true;
                run();
            }
            else
            {
                _fallingTime += Time.deltaTime;
            }
        }
        else if (!_isFly)
        {
            // Grounded and not flying, y follows the ground height, so a higher floor is stepped
            // onto at once.
            _currentPos.y = _rayHitFootY;
        }
        if (_isTurnLeft)
        {
            float diff = _currentPos.x - _specPos.x;
            // Moves at most turnStep per frame and snaps onto the target when closer, so the
            // equality test below is exact. With turnStep 0.3, going from x 0 to -2 takes six
            // steps of 0.3 and a seventh snap of 0.2.
            if (diff <= turnStep)
            {
                _currentPos.x = _specPos.x;
            }
            else
            {
                _currentPos.x -= turnStep;
            }
            if (_currentPos.x == _specPos.x)
            {
                _isTurnLeft = false;
            }
        }
        else if (_isTurnRight)
        {
            float diff = _specPos.x - _currentPos.x;
            if (diff <= turnStep)
            {
                _currentPos.x = _specPos.x;
            }
            else
            {
                _currentPos.x += turnStep;
            }
            if (_currentPos.x == _specPos.x)
            {
                _isTurnRight = false;
            }
        }

        if (_isSlide)
        {
            // The slide ends when the counter reaches slideCnt; calling slide again resets the
            // counter and extends it.
            _curSildeCount += Time.deltaTime;
            if (_curSildeCount >= slideCnt)
            {
                EndSlide(false, false);
                _curSildeCount = 0;
            }
        }

        if (_closeFloor)
        {
            // A closed floor keeps y on the ground regardless of the vertical logic above.
            _currentPos.y = _rayHitFootY;
        }
        // The position goes to whichever object carries the body: the board, the flight ride or
        // the body itself.
        if (_isInRide)
        {
            _skateboardObj.transform.position = _currentPos;
        }
        else if (_isFly)
        {
            _rideObj.transform.position = _currentPos;
        }
        else
        {
            _transform.position = _currentPos;
        }
        //玩家离地面的阴影随玩家跳跃高度的调整
        UpdateShadowPosAndRotation();
    }
    private void UpdatePetAFK()
    {
        if (_petObj != null && _petObj.activeSelf)
        {
            // When the runner is inactive (no body, opening, dead or selecting), the pet stays in
            // place and may only play its idle.
            if (_rootBody == null || _isInOpening || _deadStatus == -1 || InfiniteAssetManager.Instance().IsInSelect())
            {
                _idlePetTimer += Time.deltaTime;
                if (_idlePetTimer >= GlobalValueData.Instance().checkIdleActionTime)
                {
                    _idlePetTimer = 0;
                    // Integer Random.Range returns 0 to 99, so a rate of 30 passes on 31 of 100
                    // rolls, one roll per checkIdleActionTime seconds.
                    if (Random.Range(0, 100) <= GlobalValueData.Instance().idleActionRate)
                    {
                        _petAnimation.CrossFade(GameDef.ACTION_IDLE);
                    }
                }
            }
            else
            {
                // With a live runner, the pet is pulled toward the offset point in the runner's
                // local space, then gets the same idle roll.
                Vector3 oriPos = _transform.TransformPoint(_petPosOffset);
                Vector3 velocity = Vector3.zero;
                _petTransform.position = Vector3.SmoothDamp(_petTransform.position, oriPos, ref velocity, 0.03f);
                _idlePetTimer += Time.deltaTime;
                if (_idlePetTimer >= GlobalValueData.Instance().checkIdleActionTime)
                {
                    _idlePetTimer = 0;
                    if (Random.Range(0, 100) <= GlobalValueData.Instance().idleActionRate)
                    {
                        _petAnimation.CrossFade(GameDef.ACTION_IDLE);
                    }
                }
            }
        }
    }
    private void UpdateShadowPosAndRotation()
    {
        if (_goShadow != null)
        {
            _goShadowInitialPosition.x = _currentPos.x;
            // The shadow sits 0.05 above the ground directly under the runner.
            _goShadowInitialPosition.y = _rayHitFootY + 0.05f;
            _goShadowInitialPosition.z = _currentPos.z;
            _goShadowTransform.position = _goShadowInitialPosition;
            // Shrinks by 0.1 per unit of the runner's world y, with a floor of 0.5: y 2 gives 0.8,
            // and y 5 or more gives 0.5.
            float scale = 1f - _currentPos.y * 0.1f;
            scale = Mathf.Max(0.5f, scale);
            _goShadowInitialLocalScale.x = scale;
            _goShadowInitialLocalScale.y = scale;
            _goShadowInitialLocalScale.z = scale;
            _goShadowTransform.localScale = _goShadowInitialLocalScale;
        }

    }
    public void slide()
    {
        if (PlayLogic.Instance().isGuideStatus)
        {
            if (PlayLogic.Instance().isPlaying)
                return;
            if (!TutorialManager.Instance().IsCurOperateWork(TutorialOperate.Glide))
                return;
            PlayLogic.Instance().GuideMapContinue();
        }

        // During a normal jump the slide is queued for landing; during spring jumps it is ignored.
        if (_jumpAgainStatus)
        {
            if (_jumpType == JumpType.jump_type_normal)
            {
                _onFallingAndSlide = true;
            }
            return;
        }
        if (_jumpAgainStatus || _isInRide || _isFly || _closeFloor)
        {
            return;
        }
        AudioManager.instance.PlayAudio(GameDef.SOUND_SLIDE, false, false);
        _onGrounding = false;
        _idleActionCheckTimer = 0;
        // A slideCnt of 0 or less disables sliding, apart from the sound and resets above.
        if (slideCnt > 0)
        {
            if (!_isSlide)
            {
                _isSlide = true;
                _playerAnimation.slide(false);
                PlayGlide();
                // Shrinks the collider to _floatHeight, centered at a quarter of the standing
                // height: a 2-unit collider becomes 1 tall, centered at 0.5.
                AdjustColliderForSlide();
                _cd.m_duration = slideCnt;
            }
            else
            {
                // Sliding again while already sliding restarts the timer, which extends the slide.
                _curSildeCount = 0;
                _isSlide = true;
            }
        }
    }
    private IEnumerator Co_SlideIEnumerator()
    {
        // Records the start time, then ends the slide after m_duration plus the run transition
        // time.
        _cd.m_beginTime = Time.time;
        yield return new WaitForSeconds(_cd.m_duration);
        yield return new WaitForSeconds(_playerAnimation.runTransitionTime);
        EndSlide(false, false);
    }
    private void EndSlide(bool force, bool noRun = false)
    {
        if (!_isSlide)
        {
            return;
        }
        // An unforced call ends the slide only once the timer has run out; force skips that check,
        // and noRun skips the run animation.
        if (_curSildeCount < slideCnt && !force)
        {
            return;
        }
        if (!_jumpAgainStatus && !noRun)
        {
            run();
        }
        _isSlide = false;
        _curSildeCount = 0;
        StopGlide();
        AdjustColliderForSlide();
    }
    private void StopSlide()
    {
        if (!_isSlide)
        {
            return;
        }
        _isSlide = false;
        _curSildeCount = 0;
        // Marks the runner as running only on a live, open floor and outside a jump or flight; no
        // animation is started.
        if (!_jumpAgainStatus && !_isFly && !_closeFloor && _deadStatus != -1)
        {
            _onGrounding = true;
        }
        StopGlide();
        AdjustColliderForSlide();
    }
    private void AdjustColliderForSlide()
    {
        // Reads _isSlide, so callers must update that flag before calling this.
        Vector3 center = _playerCollider.center;
        if (_isSlide)
        {
            _playerCollider.height = _floatHeight;
            center.y = _floatHeight / 2f;
        }
        else
        {
            _playerCollider.height = _playerHeight;
            center.y = _playerHeight / 2f;
        }
        _playerCollider.center = center;
    }
    public int getState()
    {
        return _deadStatus;
    }
    public bool inAir()
    {
        return !_isGounding;
    }
    public void Pause(bool pause)
    {
        _playerAnimation.PauseGame(pause);
    }
    private UnityEngine.Transform GetChild(UnityEngine.Transform parent, string name)
    {
        // Depth-first search: each child is checked, then its subtree, before the next sibling.
        // The first match is returned, and null means no match.
        for (int i = 0; i < parent.childCount; ++i)
        {
            if (parent.GetChild(i).name == name)
            {
                return parent.GetChild(i);
            }
            else
            {
                Transform found = GetChild(parent.GetChild(i), name);
                if (found != null)
                {
                    return found;
                }
            }
        }
        return null;
    }
    public void Clear()
    {
        // Resets the motion and death flags and stops effects; the lane index, position and the
        // slide and fall timers are left unchanged.
        CameraController.instance.SetSmoothMoveTime(0.06f);
        _isTurnLeft = false;
        _isTurnRight = false;
        _jumpAgainStatus = false;
        _onGrounding = false;
        _flyTargetHeightArrive = false;
        _isGounding = false;
        _isFly = false;
        _isInRide = false;
        _isSlide = false;
        _deadStatus = 0;
        StopEffects();
    }
    private void StopEffects()
    {
        StopDouble();
        StopMagnet();
        StopSheild();
        StopSpeedUp();
        StopWound();
    }
    public void UnloadAsset()
    {
        // Destroys the objects this class spawned and drops the effect references; a new
        // InitController and StartGame set them up again.
        _rigidbody = null;
        _skateboardRigidbody = null;
        if (_goShadow != null)
        {
            _goShadowTransform = null;
            GameObject.Destroy(_goShadow);
            _goShadow = null;
        }
        _goConllectionGold = null;
        _goMagnet = null;
        _goSheild = null;
        _goSheildBreak = null;
        _goSkateboardFly = null;
        _goSpeedUp = null;
        _goWound = null;
        _goGlide = null;
        if (_skateboardObj != null)
        {
            GameObject.Destroy(_skateboardObj);
            _skateboardObj = null;
            _skateboardPrefab = null;
        }
        if (_rideObj != null)
        {
            GameObject.Destroy(_rideObj);
            _rideObj = null;
        }
        if (_petObj != null)
        {
            _petTransform = null;
            _petAnimation = null;
            GameObject.Destroy(_petObj);
            _petObj = null;
        }
        if (_rootBody)
        {
            GameObject.Destroy(_rootBody);
        }
    }
    public int GetSlot()
    {
        // Lane -1, 0 or 1.
        return _slotIndex;
    }
}
