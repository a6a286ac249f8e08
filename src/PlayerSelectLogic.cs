/*
 * Runs the role-selection screen. On the first Init it loads the selection and star-up dialog
 * bundles asynchronously. After that it shows the current role's model and pet, lets the player
 * slide between roles with a time throttle, and sends unlock and star-up purchases through one
 * shared cost check that deducts money, premium currency or items. One lazily created instance
 * keeps the dialogs, model list and load flag between visits, so later Init calls reuse what the
 * first one loaded. An optional coroutine waits an idle time and then pops up a role offer unless
 * the screen has closed, a tutorial is running or every role is unlocked. StartGame either asks to
 * unlock a locked role or switches to play with the current role's resource.
 */
using System.Collections;
using System.Collections.Generic;
using VFS;
using UnityEngine;

public class PlayerSelectLogic : LogicBase
{
    /// <summary>
    /// Null until LoadPlayerSelectDialog finds the bundle; it is hidden rather than destroyed when
    /// the screen is left.
    /// </summary>
    private UIPlayerSelectDialog            m_PlayerSelectDialog;
    /// <summary>
    /// Created on first use by ShowStarUpDialog, through LoadStarUpDialog.
    /// </summary>
    private UIStarUpDialog                  m_StarUpDialog;
	private GameObject                      m_CurPlayer;
	private GUIManager                      m_UISys;
	/// <summary>
	/// Fetched from LoginLogic together with m_PlayerRes and indexed by the current role index, the
	/// same index StartGame uses on m_PlayerRes.
	/// </summary>
	private List<GameObject>                m_PlayerList;
    private List<string>                    m_PlayerRes;
	
    private string                          m_SelectDialogFileName = "media/UI/PlayerSelectDialog.dat";
    private string                          m_StarUpDialogFileName = "media/UI/StarUpDialog.dat";
				  
	/// <summary>
	/// Kept so that Clear can stop a pending popup wait.
	/// </summary>
	private IEnumerator                     m_Popupenumerator;		
    private float                           m_SelectInterval = 0.7f;	  // 角色滑动间隔时间
    /// <summary>
    /// Set on every call that gets past the throttle, even when RoleSelect refuses the move;
    /// throttled calls leave it unchanged.
    /// </summary>
    private float                           m_LastSlideTime;
	
	private static PlayerSelectLogic        m_PlayerSelectLogic;
    /// <summary>
    /// Set as soon as the load is requested and not reset in this class, so every later Init takes
    /// the reuse branch.
    /// </summary>
    bool load = false;

    /// <summary>
    /// Creates the shared instance on the first call and returns that same object afterwards.
    /// </summary>
    public static PlayerSelectLogic Instance()
    {
        if (m_PlayerSelectLogic == null)
        {
			m_PlayerSelectLogic = new PlayerSelectLogic();
        }

        return m_PlayerSelectLogic;
    }

    public override void Clear()
    {
		// The coroutine is stopped first so its idle timer does not keep running after the screen
		// is left.
		if ( m_Popupenumerator != null )
		{
			LogicHelper.Instance().StopCoroutine( m_Popupenumerator );
			m_Popupenumerator = null;
		}

        if ( m_PlayerSelectDialog != null )
        {
            m_PlayerSelectDialog.gameObject.SetActive(false);
        }

        base.Clear();
    }

    /// <summary>
    /// Only references are dropped, so the next initPlayerShow fetches the model list from
    /// LoginLogic again.
    /// </summary>
    public void UnloadAsset()
    {
        m_PlayerList = null;
        m_CurPlayer  = null;
    }

    public bool IsStarUpDialogShow()
    {
        if (m_StarUpDialog != null && m_StarUpDialog.gameObject.activeSelf)
        {
            return true;
        }

        return false;
    }
    public override void Init()
    {
        m_UISys = GUIManager.Instance();
        // StartGame changes this to 2 when play begins.
        InfiniteAssetManager.Instance().game_state = 1;
        // On the first visit all setup waits for HandleLoadFinished. Later visits restore the
        // model and dialog directly and refresh the dialog.
        if (!load)
        {
            loadUIAnd3DAsset();
        }
        else
        {
            if (m_CurPlayer == null)
            {
                // This runs only after UnloadAsset has cleared m_CurPlayer, and it happens before
                // initPlayerShow reads the current role index.
                RoleDataManager.Instance().RandomToLockRole();
            }
            if (m_PlayerSelectDialog == null)
            {
                LoadPlayerSelectDialog();
            }
            else
            {
                m_PlayerSelectDialog.gameObject.SetActive(true);
            }
            m_PlayerSelectDialog.InitInfo();
            initPlayerShow();
        }

        // The popup timer starts only when a popup is allowed, the idle time is positive, some
        // role is still locked and no tutorial is open; PopupTime checks these conditions again
        // after each wait.
        if (SpecialOp.Instance().CanPopup() && SpecialOp.Instance().GetPopupIdleTime() > 0 &&
            !RoleDataManager.Instance().IsUnlockAllRole() && !TutorialManager.Instance().IsTutorialOpen())
        {
            m_Popupenumerator = PopupTime();

            LogicHelper.Instance().StartCoroutine(m_Popupenumerator);
        }
    }

    /// <summary>
    /// The request lists the shared bundle path and both dialog files; HandleLoadFinished receives
    /// the progress.
    /// </summary>
    void loadUIAnd3DAsset()
    {
        List<string> assets = new List<string>();
        assets.Add(GlobalStringData.Instance().mAssetBounldPath);
        assets.Add(m_SelectDialogFileName);
        assets.Add(m_StarUpDialogFileName);
        AssetLoadManager.Instance().LoadAssets(ref assets, HandleLoadFinished);
        load = true;
    }

    /// <summary>
    /// Acts only on completion (progress 1 or more). It sets up the model and camera first, then
    /// creates the dialog, then fills it.
    /// </summary>
    void HandleLoadFinished(float pro)
    {
        if (pro >= 1)
        {
            initPlayerShow();
            LoadPlayerSelectDialog();
            m_PlayerSelectDialog.InitInfo();
        }
    }
    /// <summary>
    /// Fetches the model list once, shows the current role's model, resets its slide state to
    /// MOVE_NONE, points the camera at it, and spawns the pet when the current pet ID resolves to
    /// an index.
    /// </summary>
    void initPlayerShow()
    {
        if (m_PlayerList == null)
        {
            m_PlayerList = LoginLogic.Instance().GetPlayer();
            m_PlayerRes = LoginLogic.Instance().GetPlayerRes();
        }
        m_CurPlayer = m_PlayerList[RoleDataManager.Instance().GetCurRoleIndex()];
        m_CurPlayer.SetActive(true);
        m_CurPlayer.GetComponent<PlayerSwitch>().Init(PlayerSwitch.MOVE_NONE);
        CameraController.instance.Init(GameDef.CAMERA_HEIGHT);
        CameraController.instance.startGame(m_CurPlayer.transform);
        m_PlayerList[RoleDataManager.Instance().GetCurRoleIndex()].GetComponent<PlayerSwitch>().Init(PlayerSwitch.MOVE_NONE);
        int petIndex = PetLogic.Instance().GetPetIndexByID(RoleDataManager.Instance().GetCurPetID());
        // A negative index means the current pet ID has no match, so no pet is spawned.
        if (petIndex >= 0)
        {
            PetInstData pidata = RoleDataManager.Instance().GetPetInst(petIndex);
            PlayerController.Instance().InitPet(pidata.GetTemplate().ResourceName, false);
        }
    }
    void LoadPlayerSelectDialog()
    {
        // The dialog component is attached only when the bundle is available; tutorial condition 9
        // is triggered either way.
        AssetBundle mDlgBD = AssetBundleManager.Instance().GetAssetBundle(m_SelectDialogFileName);
        if (mDlgBD != null)
        {
            GameObject mDlg = GUIManager.Instance().AddDialogToUI(mDlgBD, true);
            m_PlayerSelectDialog = mDlg.AddComponent<UIPlayerSelectDialog>();
        }
        //注册新手引导
        TutorialManager.Instance().TriggerConditionHappen(9, 0, "null");
    }
    void LoadStarUpDialog()
    {
        AssetBundle mDlgBD = AssetBundleManager.Instance().GetAssetBundle(m_StarUpDialogFileName);
        if (mDlgBD != null)
        {
            GameObject mDlg = GUIManager.Instance().AddDialogToUI(mDlgBD, true);
            m_StarUpDialog = mDlg.AddComponent<UIStarUpDialog>();
        }
    }
    /// <summary>
    /// Loads the dialog on first use, then refreshes and shows it.
    /// </summary>
    public void ShowStarUpDialog()
    {
        AudioManager.instance.PlayDialogAudio(GameDef.OPEN_WINDOW);
        if (m_StarUpDialog == null)
        {
            LoadStarUpDialog();
        }
        m_StarUpDialog.InitInfo();
        m_StarUpDialog.gameObject.SetActive(true);
        // Tutorial condition 10 fires only during relive status and only while the current role is
        // at star level 1 or below.
        if ( PlayLogic.Instance().IsInReliveStatus() )
        {
            RoleInstData pRole = RoleDataManager.Instance().GetCurRoleInst();
            if ( pRole != null )
            {
                if ( pRole.StarLevel <= 1 )
                {
                    TutorialManager.Instance().TriggerConditionHappen(10, 0, "null");
                }
            }
        }
    }
    /// <summary>
    /// right gives the slide direction. The current model is reset and starts its outgoing move; if
    /// RoleSelect accepts, the newly current model is shown, set to enter from the matching side,
    /// and the dialog and money display are refreshed. Example: a slide accepted at 5.0s makes a
    /// call at 5.6s return early (0.6 ≤ 0.7); a call at 5.71s goes through.
    /// </summary>
    public void PlayerSelectChange(bool right)
    {
        if (Time.time - m_LastSlideTime <= m_SelectInterval)
        {
            return;
        }
        //先判断能否滑动
        PlayerSwitch oSwitch = m_PlayerList[RoleDataManager.Instance().GetCurRoleIndex()].GetComponent<PlayerSwitch>();
        if (oSwitch != null)
        {
            oSwitch.Init(PlayerSwitch.MOVE_NONE);
        }
        oSwitch = m_PlayerList[RoleDataManager.Instance().GetCurRoleIndex()].GetComponent<PlayerSwitch>();
        // With one role RoleSelect refuses the move, so the only model stays in place.
        if (oSwitch != null && m_PlayerList.Count > 1)
        {
            oSwitch.StartMove(right, false);
        }
        // The current role index is read again after RoleSelect returns true, so the incoming
        // model is the newly selected role.
        if (RoleDataManager.Instance().RoleSelect(right))
        {
            m_PlayerSelectDialog.InitInfo();
            m_PlayerSelectDialog.PlayMoneyInfoAction();
            m_CurPlayer = m_PlayerList[RoleDataManager.Instance().GetCurRoleIndex()];
            m_CurPlayer.SetActive(true);
            if (right)
            {
                m_CurPlayer.GetComponent<PlayerSwitch>().Init(PlayerSwitch.MOVE_RIGHT);
            }
            else
            {
                m_CurPlayer.GetComponent<PlayerSwitch>().Init(PlayerSwitch.MOVE_LEFT);
            }
            m_CurPlayer.GetComponent<PlayerSwitch>().StartMove(right, true);
        }

        m_LastSlideTime = Time.time;
    }

    /// <summary>
    /// A locked VIP-only role gets the VIP popup with no follow-up action. Any other locked role
    /// gets the role popup with UnLockRole as its final action. An unlocked role opens the star-up
    /// dialog.
    /// </summary>
    public void ShowPlayerStarLevelUpOrBuy()
    {
        RoleInstData pRoleInst = RoleDataManager.Instance().GetCurRoleInst();
        if (pRoleInst.IsLock())
        {
            if (pRoleInst.IsVIPOnly())
            {
                SpecialOp.Instance().PopupSingle(SpecialOp.POPUP_TYPE.ROLE_VIP, null, true);
                return;
            }
            SpecialOp.Instance().PopupSingle(SpecialOp.POPUP_TYPE.ROLE, new SpecialOp.FinalAction(UnLockRole), false);
        }
        else
        {
            ShowStarUpDialog();
        }
    }

    /// <summary>
    /// Tries the template's first cost and then its second, and unlocks on the first one that is
    /// paid. The first is checked silently, so falling short there shows no notice before the
    /// second is tried. A cost type of 0 skips that cost.
    /// </summary>
    private void UnLockRole()
    {
        RoleInstData pRoleInst = RoleDataManager.Instance().GetCurRoleInst();
        if (pRoleInst.IsLock())
        {
            RoleLevelUp roleLevelUp = RoleLevelUpData.Instance().GetRoleUpTemp(pRoleInst.Job, pRoleInst.StarLevel, 1);
            if (roleLevelUp != null)
            {
                //钱
                if (roleLevelUp.ConsumeType1 > 0 && PackAndBuyManager(roleLevelUp.ConsumeType1, roleLevelUp.ConsumeID1, roleLevelUp.ConsumeValue1, "role" + roleLevelUp.Job, true))
                {
                    RoleUnlockSuccess(pRoleInst.Job);
                    return;
                }

                //钻石
                if (roleLevelUp.ConsumeType2 > 0 && PackAndBuyManager(roleLevelUp.ConsumeType2, roleLevelUp.ConsumeID2, roleLevelUp.ConsumeValue2, "role" + roleLevelUp.Job))
                {
                    RoleUnlockSuccess(pRoleInst.Job);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// job is 1-based: job 3 reads the role at index 2. A role that is already unlocked returns
    /// before anything is saved or notified.
    /// </summary>
    public void RoleUnlockSuccess(int job)
    {
        RoleInstData pRoleInst = RoleDataManager.Instance().GetRoleInstBuyIndex(job - 1);
        if (pRoleInst.IsLock())
        {
            pRoleInst.StarLevel = 2;
        }
        else
        {
            return;
        }

        RoleDataManager.Instance().SaveRoleInst();
        // 成就通知
        AchievementManager.Instance().NotifyAchievementChange(4, 1);
        // The dialog is refreshed only while it is shown; a hidden dialog is filled on the next
        // Init.
        if (m_PlayerSelectDialog != null && m_PlayerSelectDialog.gameObject.activeSelf)
        {
            m_PlayerSelectDialog.InitInfo();
        }
    }

    public void OnUnLockAllRoleClick()
    {
        // Opens the mall item given by the global value aac only while some role is still locked.
        if (!RoleDataManager.Instance().IsUnlockAllRole())
        {
            MallLogic.Instance().OnMallItemBuyClick(GlobalValueData.Instance().aac);
        }
    }
    //材料不足返回false
    private bool PackAndBuyManager(int ConsumeType, int ConsumeID, int ConsumeValue, string itemName, bool silent = false)
    {
        // Type 1 pays in money, 2 in premium currency, 4 in items, and 3 only redirects to the
        // mall. It returns false whenever nothing was paid. A type not listed here deducts nothing
        // and returns true. Example: money 500 and cost 300 give UpdateMoney(200) and true.
        switch (ConsumeType)
        {
            case 1:
                int nCurMoney = RoleDataManager.Instance().GetMoney();
                if (nCurMoney < ConsumeValue)
                {
                    if (!silent)
                        MallLogic.Instance().NoticeUnconsume(1, ConsumeValue, null);
                    return false;
                }
                nCurMoney -= ConsumeValue;
                RoleDataManager.Instance().UpdateMoney(nCurMoney);
                Umeng.GA.Buy(itemName, 1, ConsumeValue);
                break;
            case 2:
                int nCurSmoney = RoleDataManager.Instance().GetSmoney();
                if (nCurSmoney < ConsumeValue)
                {
                    // Only the single-step star-up ("starLevel") hands PlayerStarLevelUp to the
                    // shortage notice as its continue action; "starLevelMax" and role unlock names
                    // pass null.
                    if (itemName == "starLevel")
                        MallLogic.Instance().NoticeUnconsume(2, ConsumeValue, new MallLogic.NoticeUnconsumeContinueOp(PlayerStarLevelUp));
                    else
                        MallLogic.Instance().NoticeUnconsume(2, ConsumeValue, null);
                    return false;
                }
                nCurSmoney -= ConsumeValue;
                RoleDataManager.Instance().UpdateSmoney(nCurSmoney);
                Umeng.GA.Buy(itemName, 1, ConsumeValue);
                break;
            case 3:// 跳转商城
                // This case always returns false and opens the mall only for the single-step
                // star-up.
                if (itemName == "starLevel")
                {
                    MallLogic.Instance().OnMallItemBuyClick(GlobalValueData.Instance().aaf);
                }
                return false;
            case 4:
                ItemTemplate itemTemp = ItemData.Instance().GetTemplate(ConsumeID);
                // A special-effect item is not consumed; the mall opens for that item ID instead,
                // and no upgrade happens.
                if (itemTemp.IsSpecialEffect())
                {
                    MallLogic.Instance().OnMallItemBuyClick(ConsumeID);
                    return false;
                }
                int nCurItemCount = RoleDataManager.Instance().GetItemCount(ConsumeID);
                if (nCurItemCount < ConsumeValue)
                {
                    DebugManager.Instance().Log("物品数量不足，升星失败!");
                    return false;
                }

                nCurItemCount -= ConsumeValue;
                RoleDataManager.Instance().UpdateItem(ConsumeID, nCurItemCount);
                // Reports the use to analytics only after the new count has been stored.
                Umeng.GA.Use("item" + ConsumeID, ConsumeValue, itemTemp.Price);
                break;
        }

        return true;
    }
    //角色升星
    public void PlayerStarLevelUp()
    {
        // Single-step star-up; it is also the continue action passed when premium currency runs
        // short.
        PlayerStarLevelUpNormal();
    }

    //角色升星到满星
    public void PlayerStarLevelUpMax()
    {
        // When UseAlterBuy is false, a confirmation notice appears first, and the max upgrade runs
        // only if PlayerStarLevelUpOkCallback receives true. Otherwise it runs at once.
        if (!SpecialOp.Instance().UseAlterBuy())
        {
            RoleInstData pRoleInst = RoleDataManager.Instance().GetCurRoleInst();
            int upLvNum = pRoleInst.GetNoticeCount();
            if (upLvNum == 0)
            {
                DebugManager.Instance().Log("PlayerSelectLogic.PlayerStarLevelUp() 角色星级已满，升级失败！");
                return;
            }
            // 弹窗提示
            SystemNoticeManager.Instance().ShowNotice(GlobalStringData.Instance().StarLevelUpTip, new SystemNoticeManager.BuyConfirmFun(PlayerStarLevelUpOkCallback), 1);
            return;
        }
        PlayerStarLevelUpMaxNormal();
    }

    private void PlayerStarLevelUpOkCallback(bool result)
    {
        if (result)
        {
            PlayerStarLevelUpMaxNormal();
        }
    }
    //普通升星
    private void PlayerStarLevelUpNormal()
    {
        RoleInstData pRoleInst = RoleDataManager.Instance().GetCurRoleInst();
        // A count of 0 is the case the log reports as full star level, and nothing is charged.
        int upLvNum = pRoleInst.GetNoticeCount();
        if (upLvNum == 0)
        {
            DebugManager.Instance().Log("PlayerSelectLogic.PlayerStarLevelUp() 角色星级已满，升级失败！");
            return;
        }
        // The template is looked up with step argument 1, and only its first cost is charged here.
        RoleLevelUp roleLevelUp = RoleLevelUpData.Instance().GetRoleUpTemp(pRoleInst.Job, pRoleInst.StarLevel, 1);
        DebugManager.Instance().Log("本次升星消耗材料(type:" + roleLevelUp.ConsumeType1 + " id:" + roleLevelUp.ConsumeID1 + " value:" + roleLevelUp.ConsumeValue1 + ")");

        if (!PackAndBuyManager(roleLevelUp.ConsumeType1, roleLevelUp.ConsumeID1, roleLevelUp.ConsumeValue1, "starLevel"))
        {
            return;
        }
        RoleStarLevelUpSuccess(false);
    }

    //升星到最大级
    private void PlayerStarLevelUpMaxNormal()
    {
        RoleInstData pRoleInst = RoleDataManager.Instance().GetCurRoleInst();
        int upLvNum = pRoleInst.GetNoticeCount();
        if (upLvNum == 0)
        {
            DebugManager.Instance().Log("PlayerSelectLogic.PlayerStarLevelUp() 角色星级已满，升级失败！");
            return;
        }
        // The max path uses step argument 3 and the name "starLevelMax", so a premium-currency
        // shortage shows a notice with no continue action.
        RoleLevelUp roleLevelUp = RoleLevelUpData.Instance().GetRoleUpTemp(pRoleInst.Job, pRoleInst.StarLevel, 3);
        DebugManager.Instance().Log("本次升星MAX消耗材料(type:" + roleLevelUp.ConsumeType1 + " id:" + roleLevelUp.ConsumeID1 + " value:" + roleLevelUp.ConsumeValue1 + ")");

        if (!PackAndBuyManager(roleLevelUp.ConsumeType1, roleLevelUp.ConsumeID1, roleLevelUp.ConsumeValue1, "starLevelMax"))
        {
            return;
        }
        RoleStarLevelUpSuccess(true);
    }

    /// <summary>
    /// 角色升星成功处理
    /// </summary>
    /// <param name="max">true:升星到满级; false:升星一级</param>
    public void RoleStarLevelUpSuccess(bool max)
    {
        DebugManager.Instance().Log("升星成功!");
        RoleInstData pRoleInst = RoleDataManager.Instance().GetCurRoleInst();
        // The count is read before the star level changes. Example: StarLevel 2 with a count of 3
        // becomes 5 when max is true, or 3 when it is false.
        int upLvNum = pRoleInst.GetNoticeCount();
        // 升星
        pRoleInst.StarLevel += max ? upLvNum : 1;
        RoleDataManager.Instance().SaveRoleInst();

        // Only dialogs currently shown are refreshed; the star-up effect plays only on the star-up
        // dialog.
        if (m_StarUpDialog != null && m_StarUpDialog.gameObject.activeSelf)
        {
            m_StarUpDialog.InitInfo();
            m_StarUpDialog.PlaytarUpFX();
        }

        if (m_PlayerSelectDialog != null && m_PlayerSelectDialog.gameObject.activeSelf)
        {
            m_PlayerSelectDialog.InitInfo();
        }

        // 升星通知
        PlayLogic.Instance().UpdateReliveStarUp();
        //检测升星引导条件
        TutorialManager.Instance().TriggerConditionHappen(7, 0, "null");
    }

    /// <summary>
    /// The dialog and model are hidden but their references are kept, so a later Init reactivates
    /// them instead of loading them again.
    /// </summary>
    public void BackToLogin()
    {
        // 隐藏角色模型
        if (m_PlayerSelectDialog != null)
        {
            m_PlayerSelectDialog.gameObject.SetActive(false);
        }
        if (m_CurPlayer != null)
        {
            m_CurPlayer.gameObject.SetActive(false);
        }

        PlayerController.Instance().ClearPet();

        // 回到登陆界面
        GameStepManager.Instance().SetNextStep(ObjectType.GAMESTEP_LOGIN, false);
    }

    /// <summary>
    /// Confirmation result from StartGame's notice; a confirmed purchase goes through the same
    /// unlock-or-star-up routing as the buy button.
    /// </summary>
    private void PlayerSelectStartCallback(bool result)
    {
        if (result)
        {
            ShowPlayerStarLevelUpOrBuy();
        }
    }

    public void StartGame()
    {
        // 角色未解锁，升星弹窗
        if (RoleDataManager.Instance().GetCurRoleInst().IsLock())
        {
            SystemNoticeManager.Instance().ShowNotice(GlobalStringData.Instance().IsBuyRole, new SystemNoticeManager.BuyConfirmFun(PlayerSelectStartCallback), 1);
            return;
        }

        InfiniteAssetManager.Instance().game_state = 2;
        GameStepManager.Instance().SetNextStep(ObjectType.GAMESTEP_PLAY, true);
        // The role resource is taken from m_PlayerRes at the same index that selects the model.
        PlayLogic.Instance().PlayGame(m_PlayerRes[RoleDataManager.Instance().GetCurRoleIndex()]);
    }

    public void UpdateMoneyInfo()
    {
        // Uses UnityEngine.Object's bool conversion, which is false for a null or destroyed
        // dialog.
        if(m_PlayerSelectDialog && m_PlayerSelectDialog.gameObject.activeSelf)
            m_PlayerSelectDialog.RefreshMoneyInfo();
    }

    public void RefreshUI()
    {
        if (m_PlayerSelectDialog != null)
        {
            m_PlayerSelectDialog.RefreshUI();
        }
    }
		
	/// <summary>
	/// The idle time is in milliseconds (30000 waits 30s). The loop ends when all roles are
	/// unlocked, the dialog is gone or hidden, or a tutorial opens. While a notice dialog is open
	/// it waits another full interval; otherwise it shows one role popup and stops.
	/// </summary>
	IEnumerator PopupTime()
    {
        int time = SpecialOp.Instance().GetPopupIdleTime();
        if (time > 0)
        {
        while (true)
        {
            yield return new WaitForSeconds( time * 0.001f );

            if (RoleDataManager.Instance().IsUnlockAllRole())
            {
                break;
            }

            if (m_PlayerSelectDialog == null || !m_PlayerSelectDialog.gameObject.activeSelf)
            {
                break;
            }

            if (TutorialManager.Instance().IsTutorialOpen())
            {
                break;
            }

            if (SystemNoticeManager.Instance().IsNoticeDialogOpen())
            {
                continue;
            }
            // 检查弹窗
            SpecialOp.Instance().PopupSingle(SpecialOp.POPUP_TYPE.ROLE, null, false);
            break;
        }
        }
    }
}
