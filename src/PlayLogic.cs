/*
 * Drives one run of the play mode, from loading through play to death, relive and the result
 * screen, all in one shared object that Instance() hands out. PlayGame and Replay reset the
 * per-run counters, and loading then moves through callbacks and coroutines: GUILoadCallBack,
 * LoadInifiteMap, OnPreLoadComplete and OnCreateWaitStart start the platforms, player and input.
 * While isPlaying is set, Update counts down the buff timers, which are indexed by item type, and
 * the combo timer. OnBuffTrigger, OnOtherTrigger and UseSlotItem are the public entry points that
 * start buffs and apply hits, coins and score. A hit with no protection costs life, and at zero
 * Dead stops play and opens the relive dialog; DoResult then totals coins and score with role, pet
 * and VIP percent bonuses, rolls loot and saves. Init must run before anything else, and most
 * methods draw on _PlayMainDlg, so the main dialog must have loaded first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VFS;

//游戏逻辑
public class PlayLogic : LogicBase
{
    /// <summary>
    /// Percent base: bonus values are added to 100 or divided by it, so a bonus of 20 means 20
    /// percent.
    /// </summary>
    private const float Rate = 100;
    /// <summary>
    /// Size of BuffTimer; every buff loop runs from 0 to 14, so any ItemType used as a buff index
    /// must be below 15.
    /// </summary>
    private const int BuffMax = 15;
    /// <summary>
    /// Filled with BuffMax zeros by the first Init; until then any index read throws, so Init must
    /// run before Update or any buff call. A value above zero means the buff is active.
    /// </summary>
    private List<float> BuffTimer = new List<float>(); //正在起作用的BUFF剩余时间，下标为BUFF类型
    private PlatformManager _PM;
    private ObstacleManager _OM;
    private InfiniteAssetManager _IA;
    private RoleDataManager _RoleData;
    private PlayerController _PlayerController;
    private UIResultDialog _ResultDialog;
    private UIPlayMainDialog _PlayMainDlg = null;
    private UIPlayReliveDialog _PlayReliveDlg = null;
    private UIPlayStopDialog _PlayStopDlg = null;
    /// <summary>
    /// Set by EnterGame on the first entry and read back in GUILoadCallBack to fetch the loaded
    /// bundles.
    /// </summary>
    private string resultpath, playmainpath, reliverpath, flybox_path, stopdialogpath;
    public bool isPlaying = false;
    public bool isOpening = false;
    /// <summary>
    /// Set when a slot tap found no item and opened the mall with time frozen; MallBackToPlaying
    /// resumes play only while it is true.
    /// </summary>
    bool isInSlotAfterTimeOver = false;
    int curCoinCount;
    int curScore;
    /// <summary>
    /// True from PlayGameInit until the relive dialog first opens, so only the first death of a run
    /// can offer the free relive.
    /// </summary>
    bool _IfAutoRelive = true;
    int curLife;
    bool isStoping;
    int curBox;
    int npcBrokenCount;
    int comboCount;
    int maxcombo;
    int useItemCount;
    RoleInstData _CurRole;
    PetInstData _CurPetInst;
    /// <summary>
    /// Unguarded hits that grant invincibility instead of costing life; the pet adds to it at each
    /// run start.
    /// </summary>
    int extra_relive_count;
    /// <summary>
    /// Reward rolled at death for reaching NextLootDistance; PlayDistanceNotice pays it and clears
    /// it, and Clear also drops it.
    /// </summary>
    LootAward _NextDistanceLoot = null; //下一个距离补偿
    public bool isGuideStatus = false; //是否正在新手操作阶段
    int NextLootDistance;
    /// <summary>
    /// Seconds left before the combo resets; each NPC break refreshes it.
    /// </summary>
    float ContinueComboTime;
    /// <summary>
    /// NPC breaks since the last automatic fly; reaching the configured count grants a free fly and
    /// restarts the count at zero.
    /// </summary>
    int NpcBrokenContinue;
    /// <summary>
    /// Marks a fly granted without an item, so UseSlotItem neither spends nor requires one; the
    /// next fly consumes it.
    /// </summary>
    bool _HasFlyOffline;
    /// <summary>
    /// Multiplier for score pickups while double price runs; the effectshowmoneyflycount effect
    /// replaces it.
    /// </summary>
    int showingGetcoin = 2;
    /// <summary>
    /// Full lengths of the last double, magnet and immune buffs, used as denominators for the bar
    /// ratios in Update; 15 until the first trigger.
    /// </summary>
    float _doubletime = 15f;
    float _magnettime = 15f;
    float _immunetime = 15f;
    private static PlayLogic _Instance = null;
    /// <summary>
    /// Elapsed loading time; zero means no loading bar is being driven. Starting it at 0.1 instead
    /// of 0 makes the check in Update treat loading as running.
    /// </summary>
    float loadingalltimer;
    /// <summary>
    /// While true, Update pushes loadingalltimer as a fraction of ScrollStartTime into the loading
    /// bar; OnCreateWaitStart clears it.
    /// </summary>
    bool bprecomplete;
    /// <summary>
    /// Loot rolled for the result screen, refilled by each DoResult; LootItem stops rolling once it
    /// holds three entries.
    /// </summary>
    List<LootAward> _LootList = new List<LootAward>();

    /// <summary>
    /// Creates the shared instance on first call, with no locking.
    /// </summary>
    public static PlayLogic Instance()
    {
        if (_Instance == null)
        {
            _Instance = new PlayLogic();
        }
        return _Instance;
    }

    public override void Update(float deltaTime)
    {
        // Loading time counts up even while not playing, because loading happens before isPlaying
        // turns true.
        if (loadingalltimer > 0)
        {
            loadingalltimer += deltaTime;
            if (bprecomplete)
            {
                LoadingManager.Instance().SetProcess(loadingalltimer / GlobalValueData.Instance().ScrollStartTime);
            }
        }
        // Everything below is per-run play, so the score display, buffs and combo all freeze when
        // paused, dead or in the opening.
        if (!isPlaying)
            return;
        _PlayMainDlg.UpdataScore(GetBaseScore());
        // Counts each active buff down by frame time. A timer that crosses zero calls OnBuffEnd,
        // which sets it to exactly 0, so the bar update below draws it empty: 0.01 left and a
        // delta of 0.02 gives -0.01, then 0.
        for (int i = 0; i < BuffMax; i++)
        {
            if (BuffTimer[i] > 0)
            {
                BuffTimer[i] -= deltaTime;
                if (BuffTimer[i] <= 0)
                    OnBuffEnd(i);
                // Each bar shows time left over the full length that OnBuffTrigger stored: 6 s
                // left of a 12 s magnet draws 0.5.
                switch (i)
                {
                    case ItemType.doubleprice:
                        _PlayMainDlg.UpdateDoubleBuff(BuffTimer[i] / _doubletime);
                        break;
                    case ItemType.immune:
                        _PlayMainDlg.UpdateImmuneBuff(BuffTimer[i] / _immunetime);
                        break;
                    case ItemType.magnet:
                        _PlayMainDlg.UpdateMagnetBuff(BuffTimer[i] / _magnettime);
                        break;
                }
            }
        }

        // The combo lapses when no NPC is broken within ComboContinueTime; the count is then
        // zeroed and redrawn.
        if (ContinueComboTime > 0)
        {
            ContinueComboTime -= deltaTime;
            if (ContinueComboTime <= 0)
            {
                ContinueComboTime = 0;
                comboCount = 0;
                ShowCombo();
            }
        }

    }

    /// <summary>
    /// Hides the dialogs and resets the platform, obstacle, player and boss systems; Replay,
    /// DoResult, OnGameEnd and BackToLogin all call it. Buff timers and run counters are left for
    /// PlayGameInit or ClearBuffDisplay to reset. It needs Init first, since _PM is used without a
    /// check.
    /// </summary>
    public override void Clear()
    {
        base.Clear();
        if (_ResultDialog != null)
        {
            _ResultDialog.gameObject.SetActive(false);
        }
        if (_PlayMainDlg != null)
        {
            _PlayMainDlg.gameObject.SetActive(false);
        }

        if (_PlayStopDlg != null)
        {
            _PlayStopDlg.gameObject.SetActive(false);
        }
        DebugManager.Instance().Log("PlayLogic.Clear()");
        _PM.Clear();
        _OM.Clear();
        PlayerController.Instance().Clear();
        BossManager.Instance().EndBoss(false);
        _NextDistanceLoot = null;
    }

    /// <summary>
    /// Unlike Clear, it checks the platform and obstacle managers for null, so it can run before
    /// Init.
    /// </summary>
    public void UnloadAsset()
    {
        if (_PM != null)_PM.UnloadAsset();
        if (_OM != null)_OM.UnloadAsset();
        PlayerController.Instance().UnloadAsset();
        BossManager.Instance().EndBoss(false);
    }

    /// <summary>
    /// Caches the manager singletons and sizes BuffTimer on the first call; later calls zero the
    /// buffs and stop their effects instead.
    /// </summary>
    public override void Init()
    {
        _PlayerController = PlayerController.Instance();
        _PM = PlatformManager.Instance();
        _OM = ObstacleManager.Instance();
        _IA = InfiniteAssetManager.Instance();
        _RoleData = RoleDataManager.Instance();
        if (BuffTimer.Count == 0)
        {
            for (int i = 0; i < BuffMax; i++)
            {
                BuffTimer.Add(0);
            }
        }
        else
            ClearBuffDisplay();
        DistortController.Instance().Init();
    }

    /// <summary>
    /// Zeroes every buff timer without calling OnBuffEnd, so no end-of-buff invincibility is
    /// granted; the speed rate, magnet, shield and speed-up are reset directly.
    /// </summary>
    void ClearBuffDisplay()
    {
        if (_PlayMainDlg != null)
        {
            _PlayMainDlg.StopFlyAlpha();
            _PlayMainDlg.StopAllCoroutines();
        }
        for (int i = 0; i < BuffMax; i++)
        {
            BuffTimer[i] = 0;
        }
        _PM.speedBuffRate = 1;
        PlayerController.Instance().StopMagnet();
        PlayerController.Instance().StopSheild();
        PlayerController.Instance().StopSpeedUp();
    }

    /// <summary>
    /// Resets the per-run counters. It reads _CurRole and _CurPetInst, so PlayGame must set them
    /// first; life starts at the role template's HP.
    /// </summary>
    void PlayGameInit()
    {
        _IfAutoRelive = true;
        isStoping = false;
        curLife = _CurRole.GetRoleTemplate().HP;
        curCoinCount = 0;
        curScore = 0;
        curBox = 0;
        npcBrokenCount = 0;
        comboCount = 0;
        ContinueComboTime = 0;
        NpcBrokenContinue = 0;
        _HasFlyOffline = false;
        isInSlotAfterTimeOver = false;
        extra_relive_count = 0;
        if (_CurPetInst != null)
        {
            // The pet's harm-count effect adds free hits: a value of 2 means the first two
            // unguarded hits grant invincibility and cost no life.
            extra_relive_count += _CurPetInst.GetTemplate().EffectHarmCount();
        }
        useItemCount = 0;
        ClearBuffDisplay();
    }

    /// <summary>
    /// Starts a run from the menu. It picks the role and pet, shows loading, and calls EnterGame;
    /// the start itself then finishes in the load callbacks.
    /// </summary>
    public void PlayGame(string CheckPoint)
    {
        DistortController.Instance().reset();
        _CurRole = _RoleData.GetCurRoleInst();
        LoadingManager.Instance().ShowLoadingDialog(false);
        loadingalltimer = 0;
        bprecomplete = true;
        _PlayerController.InitController(CheckPoint);
        PlayerController.Instance().SetShadowObj();
        // A negative index means no pet is equipped, so _CurPetInst becomes null and every pet
        // bonus is skipped later.
        int curpetpos = PetLogic.Instance().GetPetIndexByID(_RoleData.GetCurPetID());
        if (curpetpos >= 0)
        {
            _CurPetInst = _RoleData.GetPetInst(curpetpos);
            _PlayerController.InitPet(_CurPetInst.GetTemplate().ResourceName, true);
        }
        else
        {
            _CurPetInst = null;
        }
        // Must follow the pet lookup, because PlayGameInit reads _CurPetInst for the extra hits.
        PlayGameInit();
        // Starts the loading clock; OnPreLoadComplete waits out whatever is left of
        // ScrollStartTime.
        loadingalltimer = 0.1f;
        EnterGame();
        DisplayManager.Instance().SwitchScene(GameDef.PLAY_SCENE);
    }

    /// <summary>
    /// Restarts with the same role and pet without reading them again, and repeats the loading
    /// steps of PlayGame.
    /// </summary>
    public void Replay()
    {
        // Clear runs first so the old run's platforms and player are reset before the counters and
        // loading start again.
        Clear();
        PlayGameInit();        
        if (_CurPetInst != null)
        {
            _PlayerController.InitPet(_CurPetInst.GetTemplate().ResourceName, false);
        }
        CameraController.instance.Init(GameDef.CAMERAPOSITION);
        BossManager.Instance().EndBoss(false);
        DistortController.Instance().reset();
        LoadingManager.Instance().ShowLoadingDialog(false);
        loadingalltimer = 0.1f;
        bprecomplete = true;
        EnterGame();
        DisplayManager.Instance().SwitchScene(GameDef.PLAY_SCENE);
    }

    /// <summary>
    /// Fires once per LoadInifiteMap; the handler unsubscribes first, so a later load does not call
    /// it twice.
    /// </summary>
    private void OnPreLoadComplete(object sender, EventArgs e)
    {
        _IA.LoadCompelete -= new EventHandler(OnPreLoadComplete);
        _OM.PreCreatePool(MapPreLoadData.Instance().GetPreLoadData());
        DebugManager.Instance().Log("OnPreLoadComplete");
        TutorialManager.Instance().TriggerConditionHappen(6, 0, "null");
        // Pads loading to at least ScrollStartTime: with 3 s configured and 1.2 s already spent it
        // waits 1.8 s, and if loading took longer it starts at once.
        float timer = GlobalValueData.Instance().ScrollStartTime - loadingalltimer;
        if (timer < 0)
            timer = 0;
        LogicHelper.Instance().LogicStartCoroutine(OnCreateWaitStart(timer));
    }

    /// <summary>
    /// Last start step: it fills the bar, stops the loading clock, then starts the platforms,
    /// player, slot and input before drawing the HUD, which needs _PlayMainDlg from
    /// GUILoadCallBack.
    /// </summary>
    IEnumerator OnCreateWaitStart(float timer)
    {
        yield return new WaitForSeconds(timer);
        LoadingManager.Instance().SetProcess(1f);
        loadingalltimer = 0;
        bprecomplete = false;
        _PM.StartGame();
        _PlayerController.StartGame(true);
        _PlayerController.InitSlot();
        InputController.Instance().StartGame();
        InitPlayMainDialogInfo();
        _PlayMainDlg.ShowCombo(0);
        _PlayMainDlg.UpdateNpcPower(0);
        _PlayMainDlg.ShowAddScore(0);
    }

    /// <summary>
    /// During the opening isOpening is true and isPlaying stays false, so Update, item use and hits
    /// are held off until EndOpening.
    /// </summary>
    public void StartOpening()
    {
        isPlaying = false;
        isOpening = true;
        if (_PlayMainDlg != null)
        {
            _PlayMainDlg.ChangeMainView(true, !isGuideStatus);
        }
        DebugManager.Instance().Log("StartOpening");
        Umeng.GA.StartLevel("跑你妹普通模式");
    }

    /// <summary>
    /// Lets play begin. Outside the tutorial, a role or pet with the fly effect gets a free fly
    /// after 1.5 s; otherwise the fly button flashes.
    /// </summary>
    public void EndOpening()
    {
        isPlaying = true;
        isOpening = false;
        _PM.IsFirstLoading = false;
        if (_PlayMainDlg != null)
        {
            _PlayMainDlg.ChangeMainView(false, false);
        }
        DebugManager.Instance().Log("EndOpening");
        if (!isGuideStatus)
        {
            if (_CurRole.GetRoleTemplate().IsEffectFly() ||
                ((_CurPetInst != null) && (_CurPetInst.GetTemplate().IsEffectFly())))
            {
                LogicHelper.Instance().StartCoroutine(EndOpeningWait());
            }
            else
            {
                _PlayMainDlg.PlayFlyAlpha();
            }
        }
        else
        {
            DebugManager.Instance().Log("TutorialStart");
            TutorialManager.Instance().TriggerConditionHappen(8, 0, "null");
        }
    }

    /// <summary>
    /// This coroutine is started only when the role or pet has the fly effect, which makes
    /// UseSlotItem start the fly without spending an item.
    /// </summary>
    IEnumerator EndOpeningWait()
    {
        yield return new WaitForSeconds(1.5f);
        _HasFlyOffline = false;
        UseSlotItem(ItemType.fly);
    }

    /// <summary>
    /// Closes loading and defers the opening by one frame through OnLoadingAllCompelete.
    /// </summary>
    public void PlatformManagerPreCompelete()
    {
        LoadingManager.Instance().CloseLoadingDialog();
        LogicHelper.Instance().StartCoroutine(OnLoadingAllCompelete());
    }

    IEnumerator OnLoadingAllCompelete()
    {
        yield return new WaitForEndOfFrame();
        DebugManager.Instance().Log("LoadingCompelete");
        StartOpening();
        AudioManager.instance.PlayAudio(GameDef.AUDIO_BATTLESTART, false, false);
    }

    /// <summary>
    /// The handler is attached before PreLoadAll, so a completion raised during that call is still
    /// caught.
    /// </summary>
    void LoadInifiteMap()
    {
        _IA.LoadCompelete += new EventHandler(OnPreLoadComplete);
        _IA.PreLoadAll(null);
    }

    /// <summary>
    /// Toggles pause. It is ignored in the tutorial, while dying (isStoping), and when play is
    /// stopped with the result dialog up. Pausing sets timeScale to 0, which also holds coroutines
    /// waiting on WaitForSeconds.
    /// </summary>
    public void ChangeGameStatus()
    {
        if (isGuideStatus)
            return;
        if (isStoping)
            return;
        // Keeps a finished run from resuming while the result screen shows.
        if (!isPlaying
            && _ResultDialog != null
            && _ResultDialog.gameObject.activeSelf)
            return;
        isPlaying = !isPlaying;
        InputController.Instance().Reset();
        if (isPlaying)
        {
            Time.timeScale = 1;
            if (_PlayStopDlg != null)
            {
                _PlayStopDlg.gameObject.SetActive(false);
            }
        }
        else
        {
            Time.timeScale = 0;
            if (_PlayStopDlg != null)
            {
                _PlayStopDlg.InitInfo(curCoinCount, (int)(_PM.GetCurRunDistance()), GetBaseScore());
                _PlayStopDlg.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Restores full HP, restarts the player from the checkpoint, then grants MagicInvincibleTime
    /// of invincibility. Dead already cleared the buffs, so none carry over.
    /// </summary>
    public void Relive()
    {
        DebugManager.Instance().Log("复活");
        curLife = _CurRole.GetRoleTemplate().HP;
        _PlayReliveDlg.gameObject.SetActive(false);
        CheckPointManager.Instance().Relive();
        _PlayerController.StartGame(false);
        InitPlayMainDialogInfo();
        _PlayMainDlg.ShowCombo(0);
        _PlayMainDlg.ShowAddScore(0);
        AudioManager.instance.SwitchBackground(GameDef.AUDIO_BATTLEBG);
        isPlaying = true;
        isStoping = false;
        OnBuffTrigger(ItemType.invincible, GlobalValueData.Instance().MagicInvincibleTime);
        DebugManager.Instance().Log("复活完成，无敌一秒");
    }

    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<LootAward> GetLootAwards()
    {
        return _LootList;
    }

    /// <summary>
    /// 结算
    /// </summary>
    public void DoResult()
    {
        // Settles a finished run: it reports achievements, clears the scene, rolls magic-box loot,
        // adds coins with bonuses to the saved money, shows the result and grants experience equal
        // to the total score. The distance achievements are read before Clear.
        Umeng.GA.FailLevel("跑你妹普通模式");
        int distance = (int)_PM.GetCurRunDistance();
        AchievementManager.Instance().NotifyAchievementChange(AchievementType.Distance, distance);//距离，本次记录
        AchievementManager.Instance().NotifyAchievementChange(AchievementType.DistanceTotal, distance);//距离总值
        QuestLogic.Instance().ClearQuest();
        QuestLogic.Instance().CloseQuestDialog();
        Clear();
        _PlayReliveDlg.gameObject.SetActive(false);
        AchievementManager.Instance().NotifyAchievementChange(AchievementType.ItemUse, useItemCount);//道具使用次数
        AchievementManager.Instance().NotifyAchievementChange(AchievementType.Day, 1);//游戏天数
        AchievementManager.Instance().NotifyAchievementChange(AchievementType.BoxGet, npcBrokenCount);
        // Base score (pickups, NPC points and two per metre) plus the percent bonus from
        // GetExScore.
        int Score = GetExScore() + GetBaseScore();
        AchievementManager.Instance().NotifyAchievementChange(AchievementType.ScoreTotal, Score);//获得积分
        int moneyget = GetBaseCoin() + GetExCoin();
        AchievementManager.Instance().NotifyAchievementChange(AchievementType.Gold, moneyget);//获得金币总计

        _LootList.Clear();
        // Number of magic-box loot rolls; zero boxes gives 0, so the box loot is skipped.
        int magicboxlootrate = LootMagicBoxOpen();
        if (magicboxlootrate > 0)
        {
            LootItem(GlobalValueData.Instance().BoxMagicCoinLoot, magicboxlootrate);
            LootItem(GlobalValueData.Instance().MagicBoxItemLoot, magicboxlootrate);
        }
        // Passing false applies each reward without a notice. Diamonds and items are saved at
        // once, while loot coins also get the GetExCoin percent bonus, because that bonus is
        // computed from curCoinCount afterwards.
        for (int i = 0; i < _LootList.Count; i++)
        {
            LootAwardAdd(_LootList[i], false);
        }
        // Coin bonuses and the loot coins, which LootAwardAdd put into curCoinCount, are added to
        // the saved money here.
        RoleDataManager.Instance().UpdateMoney(GetBaseCoin() + GetExCoin() + RoleDataManager.Instance().GetMoney());
        UpdateResultView();
        // The experience equals Score as summed above, before any loot.
        _CurRole.AddExp(Score);
        Debug.Log("经验积分:exp" + Score);
        RoleDataManager.Instance().SaveRoleInst();
        _ResultDialog.UpdateRoleExp();
    }

    /// <summary>
    /// Applies one award: money goes to the run's coins, while diamonds and items go straight into
    /// the saved role data. Any other type adds nothing and leaves the notice text empty. The HUD
    /// redraw needs _PlayMainDlg.
    /// </summary>
    void LootAwardAdd(LootAward la, bool bshowsystemnotic)
    {
        string output = string.Empty;
        switch (la.type)
        {
            case LootType.money:
                curCoinCount += la.count;
                output = GlobalStringData.Instance().Gold + "X" + la.count;
                break;
            case LootType.diamond:                
                int curDiamond = RoleDataManager.Instance().GetSmoney();
                RoleDataManager.Instance().UpdateSmoney(curDiamond + la.count);
                output = GlobalStringData.Instance().Diamond + "X" + la.count;
                break;
            case LootType.slotitem:                
                int count = RoleDataManager.Instance().GetItemCount(la.id);
                ItemTemplate it = ItemData.Instance().GetTemplate(la.id);
                RoleDataManager.Instance().UpdateItem(la.id, count + la.count);
                output = GlobalStringData.Instance().Item + it.Name + "X" + la.count;
                break;
        }
        InitPlayMainDialogInfo();
        if (bshowsystemnotic)
        {
            SystemNoticeManager.Instance().ShowSystemInfo(output);
        }
    }

    /// <summary>
    /// Rolls loot table lootid into _LootList. A money table adds one entry worth its value times
    /// lootcount; other tables roll once per count.
    /// </summary>
    bool LootItem(int lootid, int lootcount)
    {
        List<LootTemplate> TotalList = LootData.Instance().GetDataByID(lootid);
        if (TotalList == null)
        {
            lootcount = 0;
            DebugManager.Instance().Log("LootBoxMagic()无对应的模板记录 LootID " + lootid);
            return false;
        }
        else
        {
            // The first row decides whether the table is money and supplies the level rate for
            // every roll.
            LootTemplate lt = TotalList[0];
            if (lt.IsLootMoney())
            {
                _LootList.Add(new LootAward(lt.LootType, 0, LootData.Instance().GetLootValueByTemp(lt) * lootcount));
                return true;
            }
            else
            {
                // randomScope is the sum of all weights; a roll above it wins nothing but still
                // uses up a count.
                int randomScope = 0;
                for (int i = 0, totalcount = TotalList.Count; i < totalcount; i++)
                {
                    randomScope += TotalList[i].LootRate;
                }
                int levelvalue = lt.GetLootLevelRate();
                // Stops once the list holds three entries, counting those added by earlier calls.
                while (lootcount > 0 && _LootList.Count < 3)
                {
                    --lootcount;

                    int randomvalue = LootData.Instance().GetLootRateValue(levelvalue);
                    if (randomvalue > randomScope)
                    {
                        continue;
                    }
                    // Walks the rows, subtracting weights until the roll is used up. With weights
                    // 30, 50, 20 and a roll of 60, the roll is 30 after row 0 and -20 after row 1,
                    // so row 1 is chosen.
                    int next = 0;
                    while (randomvalue > 0)
                    {
                        lt = TotalList[next];
                        randomvalue -= lt.LootRate;
                        ++next;
                    }
                    if (lt != null)
                    {
                        _LootList.Add(new LootAward(lt.LootType, lt.LootItemID, LootData.Instance().GetLootValueByTemp(lt)));
                    }
                }
                return true;
            }
        }
    }

    /// <summary>
    /// Leaves the tutorial and stops play; isStoping blocks pausing. It then plays the death,
    /// clears the buffs, rolls a distance reward if none is pending, and opens the relive dialog
    /// two seconds later.
    /// </summary>
    public void Dead(DeadType deadtype)
    {
        Instance().isGuideStatus = false;
        isPlaying = false;
        isStoping = true;
        _PlayerController.Dead(deadtype);
        CameraController.instance.GameOver();
        ClearBuffDisplay();
        if (_NextDistanceLoot == null)
        {
            LootAwardDistance();
        }

        PlatformManager.Instance().UpdateAllObject(-Time.deltaTime);
        LogicHelper.Instance().LogicStartCoroutine(SwitchToResult());
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so the delay lengthens if timeScale drops.
    /// </summary>
    IEnumerator SwitchToResult()
    {        
        yield return new WaitForSeconds(2f);
        UpdateReliveView();
    }

    /// <summary>
    /// Quits the run without the result flow and returns to role select; timeScale is reset because
    /// the pause dialog leaves it at 0.
    /// </summary>
    public void GameOver()
    {
        Time.timeScale = 1;
        isPlaying = false;
        _PM.GameOver();
        OnGameEnd();
    }

    void OnGameEnd()
    {
        Clear();
        GameStepManager.Instance().SetNextStep(ObjectType.GAMESTEP_ROLESELECT, false);
        AudioManager.instance.SwitchBackground(GameDef.AUDIO_USEBG);
    }

    /// <summary>
    /// Works like GameOver but also clears the buffs and hands off to the login flow.
    /// </summary>
    public void BackToLogin()
    {
        isPlaying = false;
        Time.timeScale = 1;
        ClearBuffDisplay();
        _PM.GameOver();
        Clear();
        PlayerSelectLogic.Instance().BackToLogin();
    }

    /// <summary>
    /// Rounds up: 12.1 m reads as 13.
    /// </summary>
    public int GetCurDistance()
    {
        return (int)(Math.Ceiling(_PM.GetCurRunDistance()));        
    }

    public int GetBaseCoin()
    {
        return curCoinCount;
    }

    /// <summary>
    /// Bonus coins as a percent of base coins, summing the role's GoldAdd, the VIP bonus and the
    /// pet's GoldAdd. 10 + 5 with 200 coins gives 15 / 100 * 200 = 30; fractions are cut off.
    /// </summary>
    public int GetExCoin()
    {
        float value = _CurRole.GetRoleTemplate().GoldAdd;
        if (RoleDataManager.Instance().IsVIP())
        {
            value += GlobalValueData.Instance().MoneyRouderOfVIP;
        }
        if (_CurPetInst != null)
        {
            value += _CurPetInst.GetTemplate().GoldAdd;
        }
        return (int)((value / Rate) * GetBaseCoin());
    }

    /// <summary>
    /// Starts at 100 percent and adds the VIP, role and pet box rates. With 20 added and 3 boxes,
    /// 1.2 * 3 = 3.6, which rounds up to 4.
    /// </summary>
    int LootMagicBoxOpen()
    {
        float value = Rate;
        if (RoleDataManager.Instance().IsVIP())
        {
            value += GlobalValueData.Instance().ShopMakeUpBoxCoin;
        }
        value += _CurRole.GetRoleTemplate().EffectMagicBoxRate();
        if (_CurPetInst != null)
        {
            value += _CurPetInst.GetTemplate().EffectMagicBoxRate();
        }
        return (int)Math.Ceiling(((value / Rate) * curBox));
    }

    /// <summary>
    /// 150 points at 123.2 m gives 150 + 124 * 2 = 398.
    /// </summary>
    public int GetBaseScore()
    {
        int score = curScore;
        score += GetCurDistance() * 2;
        return score;
    }

    /// <summary>
    /// Role level also counts as percent: level 5 and ScoreAdd 10, with no VIP or pet, gives 15
    /// percent, so a base of 1000 adds 150.
    /// </summary>
    public int GetExScore()
    {
        float value = _CurRole.Level + _CurRole.GetRoleTemplate().ScoreAdd;
        if (RoleDataManager.Instance().IsVIP())
        {
            value += GlobalValueData.Instance().MatchingRouderOfVIP;
        }
        if (_CurPetInst != null)
        {
            value += _CurPetInst.GetTemplate().ScoreAdd;
        }
        return (int)(value / Rate * GetBaseScore());
    }

    /// <summary>
    /// Starts or extends buff id for addValue seconds. Double, magnet and immune scale the time by
    /// 100 plus the role's ItemAdd and the VIP bonus, plus the role's power value when its effect
    /// matches: 10 s with ItemAdd 20 lasts 12 s. A timer is only raised, never shortened. Other ids
    /// keep a factor of 100/100, so their time is unchanged.
    /// </summary>
    public void OnBuffTrigger(int id, float addValue, int effectvalue = 0, string resource = "", int effectvalue2 = 0, bool IsHold = false)
    {
        RoleTemplate _roletemplate = _CurRole.GetRoleTemplate();
        float oldvalue = Rate;
        switch (id)
        {
            case ItemType.speedup:
                PlayerController.Instance().PlaySpeedUp();
                break;
            case ItemType.doubleprice:
                oldvalue += _roletemplate.ItemAdd;
                if (RoleDataManager.Instance().IsVIP())
                {
                    oldvalue += GlobalValueData.Instance().MapDoubleKeepTime;
                }
                if (_roletemplate.IsEffectGold())
                {
                    oldvalue += _roletemplate.PowerValue;
                }
                addValue = addValue * (oldvalue / Rate);
                if (BuffTimer[id] <= addValue)
                    BuffTimer[id] = addValue;
                // Stores the timer after the update, the longer of the old remainder and the new
                // length, as the denominator for the bar in Update.
                _doubletime = BuffTimer[id];
                PlayerController.Instance().PlayDouble();
                return;
            case ItemType.magnet:
                oldvalue += _roletemplate.ItemAdd;
                if (RoleDataManager.Instance().IsVIP())
                {
                    oldvalue += GlobalValueData.Instance().MapDoubleKeepTime;
                }
                PlayerController.Instance().PlayMagnet();
                // With IsHold set, as UseSlotItem does for the magnet that comes with a fly, the
                // role's magnet power bonus is left out.
                if (IsHold)
                {

                }
                else
                {
                    if (_roletemplate.IsEffectMagnet())
                    {
                        oldvalue += _roletemplate.PowerValue;
                    }
                }
                addValue = addValue * (oldvalue / Rate);
                if (BuffTimer[id] <= addValue)
                    BuffTimer[id] = addValue;
                _magnettime = BuffTimer[id];
                return;
            // Fly and ride also set the platform fly speed from effectvalue2, and their time is
            // not scaled.
            case ItemType.fly:
                DebugManager.Instance().Log("飞行" + addValue);
                PlayerController.Instance().StartFly(resource, effectvalue);
                PlatformManager.Instance().SetFlySpeed(effectvalue2);
                break;
            case ItemType.immune:
                oldvalue += _roletemplate.ItemAdd;
                if (RoleDataManager.Instance().IsVIP())
                {
                    oldvalue += GlobalValueData.Instance().MapDoubleKeepTime;
                }
                PlayerController.Instance().PlaySheild();
                if (_roletemplate.IsEffectImmune())
                {
                    oldvalue += _roletemplate.PowerValue;
                }
                addValue = addValue * (oldvalue / Rate);
                if (BuffTimer[id] <= addValue)
                    BuffTimer[id] = addValue;
                DebugManager.Instance().Log("护盾" + addValue);
                _immunetime = BuffTimer[id];
                return;
            case ItemType.invincible:
                PlayerController.Instance().PlaySheild();
                break;
            case ItemType.ride:
                DebugManager.Instance().Log("ride" + BuffTimer[id] + " add" + addValue);
                PlatformManager.Instance().SetFlySpeed(effectvalue2);
                PlayerController.Instance().StartRide();
                break;
        }
        addValue = addValue * (oldvalue / Rate);
        if (BuffTimer[id] <= addValue)
            BuffTimer[id] = addValue;
    }

    /// <summary>
    /// Applies an effect that is not a timed buff, and only while playing. The meaning of value
    /// depends on id: speed percent, damage, coins or NPC points. The jump, hit, NPC-break and
    /// quest cases read e, so callers must pass it for those ids.
    /// </summary>
    public void OnOtherTrigger(int id, int value, EffectBase e = null)
    {
        if (!isPlaying)
            return;
        switch (id)
        {
            case EffectID.effectchangejump:
                PlayerController.Instance().jump(JumpType.jump_type_high1, e.effectValue1, e.effectValue2, true);
                break;
            case EffectID.effectchangespeed:
                // value is a percent: 150 makes the platforms run 1.5 times faster until the
                // speed-up end restores 1.
                _PM.speedBuffRate = value / Rate;
                break;
            case EffectID.effecthit:
                //骑行中获得无敌效果
                if (IsBuffWorking(ItemType.ride))
                {
                    // Riding absorbs the hit, and the obstacle plays its hit reaction.
                    e.PlayHitAction();
                    DebugManager.Instance().Log("骑行无敌");
                    return;
                }
                //飞行中获得无敌效果
                if (IsBuffWorking(ItemType.fly))
                {
                    DebugManager.Instance().Log("飞行无敌");
                    return;
                }
                //无敌状态
                if (IsBuffWorking(ItemType.invincible))
                {
                    DebugManager.Instance().Log("无敌");
                    return;
                }
                //免伤状态
                if (IsBuffWorking(ItemType.immune))
                {
                    // The shield absorbs one hit and ends at once, whatever time it had left.
                    OnBuffEnd(ItemType.immune);
                    PlayerController.Instance().PlaySheildBreak();
                    AudioManager.instance.PlayAudio(GameDef.AUDIO_DROPSHIELD, false, false);
                    DebugManager.Instance().Log("免伤");
                    return;
                }
                //额外增加的复活次数
                if (extra_relive_count > 0)
                {
                    // A spare hit grants the short invincibility without costing life.
                    extra_relive_count -= 1;
                    OnBuffTrigger(ItemType.invincible, GlobalValueData.Instance().MagicInvincibleTime);
                }
                else
                {
                    // Damage equals value: 3 HP and a value of 1 leaves 2, then
                    // MagicInvincibleTime of invincibility follows.
                    curLife -= value;
                    _PlayMainDlg.UpdateLife(curLife);
                    PlayerController.Instance().PlayWound();
                    CameraController.instance.shake();
                    if (curLife <= 0)
                    {
                        Dead(DeadType.type_normal);
                        return;
                    }
                    else
                    {
                        AudioManager.instance.PlayAudio(GameDef.AUDIO_HURT, false, false);
                        OnBuffTrigger(ItemType.invincible, GlobalValueData.Instance().MagicInvincibleTime); 
                        break;
                    }                    
                }
                break;
            case EffectID.effectgetflybox:
                curBox += 1;
                _PlayMainDlg.ShowFlyBox();
                break;
            case EffectID.effectboxget:
                break;
            case EffectID.effectaddscore:
                {
                    int addvalue;
                    // While double price runs, a pickup counts showingGetcoin times: value 5 with
                    // a multiplier of 2 adds 10 to both coins and score.
                    if (IsBuffWorking(ItemType.doubleprice))
                    {
                        addvalue = showingGetcoin * value;
                    }
                    else
                        addvalue = value;
                    value = addvalue;
                    curCoinCount += value;
                    curScore += value;
                    _PlayMainDlg.UpdataCoin(curCoinCount);
                }
                break;
            case EffectID.effectshowmoneyflycount:
                showingGetcoin = value;
                break;
            // A broken NPC gives value points, extends the combo and fills the power bar; every
            // NpcBrokenCount breaks grant a free fly through _HasFlyOffline.
            case EffectID.effectplayernpcbroken:
                npcBrokenCount += 1;
                curScore += value;
                e.PlayHitAction();
                CheckNpcBrokenContinue();
                NpcBrokenContinue += 1;
                if (NpcBrokenContinue >= GlobalValueData.Instance().NpcBrokenCount)
                {
                    NpcBrokenContinue = 0;
                    _HasFlyOffline = true;
                    UseSlotItem(ItemType.fly);
                }  
                // Drawn after the reset, so the bar shows empty right after a free fly; with 10
                // needed, 7 breaks show 0.7.
                _PlayMainDlg.UpdateNpcPower((float)NpcBrokenContinue / GlobalValueData.Instance().NpcBrokenCount);                                      
                break;
            case EffectID.effectquestgetitem:
                QuestLogic.Instance().OnQuestItemGet(e.effectValue1);
                break;
        }
    }

    /// <summary>
    /// Zeroes the timer and stops the visuals. The NPC template looked up by the buff id decides
    /// whether a short invincibility follows, so every buff id must have one.
    /// </summary>
    void OnBuffEnd(int buffid)
    {
        BuffTimer[buffid] = 0;
        NpcTemplate np = NpcData.Instance().GetTemplate(buffid);
        switch (buffid)
        {
            case ItemType.speedup:
                _PM.speedBuffRate = 1;
                PlayerController.Instance().StopSpeedUp();
                break;
            case ItemType.doubleprice:
                _PlayMainDlg.UpdateDoubleBuff(0);
                PlayerController.Instance().StopDouble();
                break;
            case ItemType.magnet:
                _PlayMainDlg.UpdateMagnetBuff(0);
                PlayerController.Instance().StopMagnet();
                break;
            case ItemType.fly:
                PlayerController.Instance().EndFly();
                break;
            case ItemType.immune:
                _PlayMainDlg.UpdateImmuneBuff(0);
                PlayerController.Instance().StopSheild();
                break;
            // Immune uses the same shield visual, so it stays up while immune still runs.
            case ItemType.invincible:
                if (!IsBuffWorking(ItemType.immune))
                {
                    PlayerController.Instance().StopSheild();
                }
                break;
            case ItemType.ride:
                PlayerController.Instance().EndRide();
                DebugManager.Instance().Log("ride:" + BuffTimer[buffid]);
                break;
        }
        if (np.IsEndInvincible > 0)
        {
            OnBuffTrigger(ItemType.invincible, GlobalValueData.Instance().MagicInvincibleTime);
        }
    }

    /// <summary>
    /// When not playing (paused, dead or in the opening) every buff reads as off, even with time
    /// left.
    /// </summary>
    public bool IsBuffWorking(int id)
    {
        return isPlaying && BuffTimer[id] > 0;
    }

    /// <summary>
    /// The first entry loads the five dialog bundles, and GUILoadCallBack then starts the map
    /// preload; later runs already have the dialogs, so the preload starts at once.
    /// </summary>
    void EnterGame()
    {
        AudioManager.instance.SwitchBackground(GameDef.AUDIO_BATTLEBG);        
        if (_PlayMainDlg == null)
        {
            playmainpath = "media/UI/PlayMainDialog.dat";
            reliverpath = "media/UI/PlayReliveDialog.dat";
            resultpath = "media/UI/ResultDialog.dat";
            flybox_path = "media/UI/SpriteFlyBox.dat";
            stopdialogpath = "media/UI/PlayStopDialog.dat";
            List<string> paths = new List<string>();
            paths.Add(playmainpath);
            paths.Add(reliverpath);
            paths.Add(resultpath);
            paths.Add(flybox_path);
            paths.Add(stopdialogpath);
            AssetLoadManager.Instance().LoadAssets(ref paths, GUILoadCallBack);
        }
        else
        {
            _PlayMainDlg.gameObject.SetActive(true);
            LoadInifiteMap();
        }
    }

    /// <summary>
    /// The result sound plays even when the dialog never loaded.
    /// </summary>
    void UpdateResultView()
    {
        AudioManager.instance.PlayAudio(GameDef.AUDIO_RESULT, false, true);
        if (_ResultDialog == null)
            return;
        _ResultDialog.gameObject.SetActive(true);
        _ResultDialog.ShowResultInfo();
    }

    public bool IsInReliveStatus()
    {
        return _PlayReliveDlg != null && _PlayReliveDlg.gameObject.activeSelf;
    }

    /// <summary>
    /// Opens the relive dialog and shows the pending distance goal. On the first death of a run it
    /// offers a free relive if the role or pet has the relive effect; later deaths never do. Roles
    /// of star level 1 or lower also fire tutorial condition 3.
    /// </summary>
    void UpdateReliveView()
    {
        if (_PlayReliveDlg == null)
        {
            return;
        }
        AudioManager.instance.PlayAudio(GameDef.AUDIO_RESULT, false, true);
        if (_IfAutoRelive)
        {
            if (_CurRole.GetRoleTemplate().IsEffectRelive() ||
                ((_CurPetInst != null) && (_CurPetInst.GetTemplate().IsEffectRelive())))
            {
                DebugManager.Instance().Log("免费复活一次");
                _PlayReliveDlg.InitInfo(true);
                _PlayReliveDlg.ShowNextGoal(_NextDistanceLoot, NextLootDistance);
            }
            else
            {
                _PlayReliveDlg.InitInfo(false);
                _PlayReliveDlg.ShowNextGoal(_NextDistanceLoot, NextLootDistance);
            }
        }
        else
        {
            _PlayReliveDlg.InitInfo(false);
            _PlayReliveDlg.ShowNextGoal(_NextDistanceLoot, NextLootDistance);
        }
        // Clearing the flag limits the free-relive check to the first death; PlayGameInit sets it
        // again.
        _IfAutoRelive = false;
        _PlayReliveDlg.gameObject.SetActive(true);
        if (_CurRole.StarLevel <= 1)
        {
            TutorialManager.Instance().TriggerConditionHappen(3, _CurRole.Job, "null");
        }        
    }

    public void TutorialShowRelive()
    {
        if (_PlayReliveDlg == null)
        {
            return;
        }
        _PlayReliveDlg.InitInfo(true);
    }  

    public void UpdateReliveStarUp()
    {
        if (_PlayReliveDlg != null && _PlayReliveDlg.gameObject.activeSelf)
        {
            _PlayReliveDlg.UpdateStarUp();
        }
    }

    /// <summary>
    /// Receives the load progress and acts only at 1. Each dialog is attached and hidden except the
    /// main one, whose arrival starts the map preload; a bundle that isn't found leaves its field
    /// null.
    /// </summary>
    void GUILoadCallBack(float percent)
    {
        if (percent >= 1)
        {
            AssetBundle asset;
            GameObject cachedGameObject;
            asset = AssetBundleManager.Instance().GetAssetBundle(playmainpath);
            if (asset != null)
            {
                cachedGameObject = GUIManager.Instance().AddDialogToUI(asset, true);
                _PlayMainDlg = cachedGameObject.AddComponent<UIPlayMainDialog>();
                // The map preload waits for the main dialog, because the start steps draw onto it.
                LoadInifiteMap();
            }
            asset = AssetBundleManager.Instance().GetAssetBundle(reliverpath);
            if (asset != null)
            {
                cachedGameObject = GUIManager.Instance().AddDialogToUI(asset, true);
                _PlayReliveDlg = cachedGameObject.AddComponent<UIPlayReliveDialog>();
                _PlayReliveDlg.gameObject.SetActive(false);
            }
            asset = AssetBundleManager.Instance().GetAssetBundle(resultpath);
            if (asset != null)
            {
                cachedGameObject = GUIManager.Instance().AddDialogToUI(asset, true);
                _ResultDialog = cachedGameObject.AddComponent<UIResultDialog>();
                _ResultDialog.gameObject.SetActive(false);
            }
            asset = AssetBundleManager.Instance().GetAssetBundle(stopdialogpath);
            if (asset != null)
            {
                cachedGameObject = GUIManager.Instance().AddDialogToUI(asset, true);
                _PlayStopDlg = cachedGameObject.AddComponent<UIPlayStopDialog>();
                _PlayStopDlg.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Redraws the HUD from the current fields: life, coins, boxes, the counts for slots 1 to 3 and
    /// fly, and the buff bars. Score shows distance only here; while playing, Update replaces it
    /// with the full base score on the next frame.
    /// </summary>
    public void InitPlayMainDialogInfo()
    {
        _PlayMainDlg.UpdateLife(curLife);
        _PlayMainDlg.UpdataCoin(curCoinCount);
        _PlayMainDlg.UpdataScore((int)_PM.GetCurRunDistance());
        _PlayMainDlg.UpdataBoxCount(curBox);
        //界面道具
        ItemTemplate temp = ItemData.Instance().GetTemplateByMapSlot(1);
        _PlayMainDlg.UpdatSlotCount(1, _RoleData.GetItemCount(temp.ItemTypeID));
        temp = ItemData.Instance().GetTemplateByMapSlot(2);
        _PlayMainDlg.UpdatSlotCount(2, _RoleData.GetItemCount(temp.ItemTypeID));
        temp = ItemData.Instance().GetTemplateByMapSlot(3);
        _PlayMainDlg.UpdatSlotCount(3, _RoleData.GetItemCount(temp.ItemTypeID));
        temp = ItemData.Instance().GetTemplateByMapSlot(ItemType.fly);
        _PlayMainDlg.UpdatSlotCount(ItemType.fly, _RoleData.GetItemCount(temp.ItemTypeID));

        _PlayMainDlg.UpdateDoubleBuff(BuffTimer[ItemType.doubleprice]);
        _PlayMainDlg.UpdateImmuneBuff(BuffTimer[ItemType.immune]);
        _PlayMainDlg.UpdateMagnetBuff(BuffTimer[ItemType.magnet]);
    }

    /// <summary>
    /// Uses the item mapped to slot type. With stock, it spends one unless a free fly applies,
    /// starts the buff for the NPC template's EffectTime and saves the count. With none, a free fly
    /// still runs; otherwise play pauses and the mall opens.
    /// </summary>
    public void UseSlotItem(int type)
    {
        if (!isPlaying)
            return;
        ItemTemplate itemtemp = ItemData.Instance().GetTemplateByMapSlot(type);
        if (itemtemp == null)
        {
            DebugManager.Instance().Log("找不到物品模板表，ui位置" + type);
            return;
        }
        int nowVolume = _RoleData.GetItemCount(itemtemp.ItemTypeID);
        if (nowVolume > 0)
        {
            bool hasUse = true;
            NpcTemplate npctemp = NpcData.Instance().GetTemplate(itemtemp.EffeceValue);
            float effecttime = npctemp.EffectTime;
            // A fly also starts a magnet with the same time and IsHold set. That time is
            // EffectTime divided by EffectValue2, so 10 and 2 give 5 seconds.
            if (type == ItemType.fly)
            {
                _PlayMainDlg.StopFlyAlpha();
                // A role or pet fly effect, or a fly earned from NPC breaks, makes this use free.
                if (_CurRole.GetRoleTemplate().IsEffectFly() || (_CurPetInst != null && _CurPetInst.GetTemplate().IsEffectFly()) || _HasFlyOffline)
                {
                    hasUse = false;
                    _HasFlyOffline = false;
                }
                effecttime = (float)npctemp.EffectTime / npctemp.EffectValue2;
                OnBuffTrigger(ItemType.magnet, effecttime, npctemp.EffectValue1, npctemp.Resource, npctemp.EffectValue2, true);
                OnOtherTrigger(ItemType.magnet, npctemp.EffectValue1);
            }
            // The count and analytics change only when an item was actually spent.
            if (hasUse)
            {
                useItemCount += 1;
                nowVolume -= 1;
                Umeng.GA.Use("item" + itemtemp.ItemTypeID, 1, itemtemp.Price);
            }
            OnBuffTrigger(npctemp.Class, effecttime, npctemp.EffectValue1, npctemp.Resource, npctemp.EffectValue2, false);
            OnOtherTrigger(npctemp.Class, npctemp.EffectValue1);
            _PlayMainDlg.UpdatSlotCount(type, nowVolume);
            _RoleData.UpdateItem(itemtemp.ItemTypeID, nowVolume);
        }
        else
        {
            if (type == ItemType.fly)
            {
                if(_CurRole.GetRoleTemplate().IsEffectFly() || (_CurPetInst != null && _CurPetInst.GetTemplate().IsEffectFly())|| _HasFlyOffline)
                {
                    NpcTemplate npctemp = NpcData.Instance().GetTemplate(itemtemp.EffeceValue);
                    _PlayMainDlg.StopFlyAlpha();
                    float effecttime = (float)npctemp.EffectTime / npctemp.EffectValue2;
                    _HasFlyOffline = false;
                    OnBuffTrigger(npctemp.Class, effecttime, npctemp.EffectValue1, npctemp.Resource, npctemp.EffectValue2, false);
                    OnOtherTrigger(npctemp.Class, npctemp.EffectValue1);
                    OnBuffTrigger(ItemType.magnet, effecttime, npctemp.EffectValue1, npctemp.Resource, npctemp.EffectValue2, true);
                    OnOtherTrigger(ItemType.magnet, npctemp.EffectValue1);
                    return;
                }
            }
            // Freezes time and opens the mall; isInSlotAfterTimeOver lets MallBackToPlaying resume
            // afterwards.
            isPlaying = false;
            Time.timeScale = 0;
            isInSlotAfterTimeOver = true;
            MallLogic.Instance().ShowMallDialog(0);
        }
    }

    /// <summary>
    /// Does nothing unless a slot opened the mall; otherwise it redraws the slot counts from saved
    /// data and resumes play and time.
    /// </summary>
    public void MallBackToPlaying()
    {
        if (!isInSlotAfterTimeOver)
            return;
        ItemTemplate temp = ItemData.Instance().GetTemplateByMapSlot(1);
        _PlayMainDlg.UpdatSlotCount(1, _RoleData.GetItemCount(temp.ItemTypeID));
        temp = ItemData.Instance().GetTemplateByMapSlot(2);
        _PlayMainDlg.UpdatSlotCount(2, _RoleData.GetItemCount(temp.ItemTypeID));
        temp = ItemData.Instance().GetTemplateByMapSlot(3);
        _PlayMainDlg.UpdatSlotCount(3, _RoleData.GetItemCount(temp.ItemTypeID));
        temp = ItemData.Instance().GetTemplateByMapSlot(ItemType.fly);
        _PlayMainDlg.UpdatSlotCount(ItemType.fly, _RoleData.GetItemCount(temp.ItemTypeID));        
        isPlaying = true;
        Time.timeScale = 1;
        isInSlotAfterTimeOver = false;
    }

    public void OnFlyBoxPlayEnd()
    {
        _PlayMainDlg.UpdataBoxCount(curBox);
    }

    /// <summary>
    /// Halts the play logic without changing timeScale.
    /// </summary>
    public void GuideMapPause()
    {
        isPlaying = false;
        DebugManager.Instance().Log("教程开始，操作等待");
    }

    public void GuideMapContinue()
    {
        isPlaying = true;
        TutorialManager.Instance().CloseMapTutorial();
    }

    /// <summary>
    /// Adds boxes and redraws the HUD.
    /// </summary>
    public void AddMagicBoxCount(int count)
    {
        curBox += count;
        InitPlayMainDialogInfo();
    }

    public void AddCoinCount(int count)
    {
        curCoinCount += count;
        _PlayMainDlg.UpdataCoin(curCoinCount);
    }

    /// <summary>
    /// Shows the distance rounded down to a LootDistance step: with 500 and 1234 m it shows 1000M.
    /// The pending reward is paid once that step reaches NextLootDistance; a box reward adds to
    /// curBox, and any other reward is applied with a notice.
    /// </summary>
    public void PlayDistanceNotice()
    {
        if (_PlayMainDlg == null)
            return;
        int curDistance = GlobalValueData.Instance().LootDistance * ((int)_PM.GetCurRunDistance() / GlobalValueData.Instance().LootDistance);
        _PlayMainDlg.PlayNotice(curDistance.ToString() + "M");
        if (curDistance >= NextLootDistance && _NextDistanceLoot != null)
        {
            if (_NextDistanceLoot.IsMagicBox())
            {
                curBox += _NextDistanceLoot.count;
            }
            else
            {
                LootAwardAdd(_NextDistanceLoot, true);
            }
            InitPlayMainDialogInfo();            
            _NextDistanceLoot = null;
        }
    }

    /// <summary>
    /// Called at death to roll the reward offered for running further after a relive. Nothing is
    /// rolled when the distance pet's GetStatus is false and the distance is under
    /// DistancePetMinLimit.
    /// </summary>
    void LootAwardDistance()
    {
        int petpos = PetLogic.Instance().GetPetIndexByID(GlobalValueData.Instance().DistancePetID);
        PetInstData pid = RoleDataManager.Instance().GetPetInst(petpos);//获取共生灵
        int curdistance = GetCurDistance();
        if (!pid.GetStatus && curdistance < GlobalValueData.Instance().DistancePetMinLimit)
        {
            return;
        }
        // The goal is two LootDistance steps past the current step: 1234 m with 500 gives 500 * (2
        // + 2) = 2000.
        NextLootDistance = GlobalValueData.Instance().LootDistance * (2 + curdistance / GlobalValueData.Instance().LootDistance);
        List<LootTemplate> LootAwardList = LootData.Instance().GetDataByID(GlobalValueData.Instance().LootDistanceRandomId);
        if (LootAwardList == null)
        {
            return;
        }
        // The roll is spent down by each weight.
        int rate = LootData.Instance().GetLootRateValue(LootAwardList[0].GetLootLevelRate());
        DebugManager.Instance().Log("DistanceLoot:" + rate);
        // The first row that brings the roll to zero or below wins, so weights 30, 50, 20 and a
        // roll of 60 pick the second row; a roll above the sum sets no reward.
        for (int i = 0; i < LootAwardList.Count; i++)
        {
            LootTemplate lt = LootAwardList[i];
            rate -= lt.LootRate;
            if (rate <= 0)
            {
                _NextDistanceLoot = new LootAward(lt.LootType,lt.LootItemID,LootData.Instance().GetLootValueByTemp(lt));                
                return;
            }
        }
        _NextDistanceLoot = null;
    }

    /// <summary>
    /// Runs on each NPC break: it restarts the combo window and tracks the best combo. Every
    /// NpcBrokenAddScoreCount steps it adds NpcBrokenScore, so with 5 the combos 5, 10 and 15 each
    /// earn it.
    /// </summary>
    void CheckNpcBrokenContinue()
    {
        ContinueComboTime = GlobalValueData.Instance().ComboContinueTime;
        comboCount += 1;
        if (maxcombo < comboCount)
        {
            maxcombo = comboCount;
        }
        if (comboCount % GlobalValueData.Instance().NpcBrokenAddScoreCount == 0)
        {
            _PlayMainDlg.ShowAddScore(GlobalValueData.Instance().NpcBrokenScore);
            curScore += GlobalValueData.Instance().NpcBrokenScore;
        }
        ShowCombo();
    }

    /// <summary>
    /// Skips drawing while the main dialog is missing or hidden; comboCount still changes.
    /// </summary>
    void ShowCombo()
    {
        if (_PlayMainDlg != null && _PlayMainDlg.gameObject.activeSelf)
        {
            _PlayMainDlg.ShowCombo(comboCount);
        }
    }
}
