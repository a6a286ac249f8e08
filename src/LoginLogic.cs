/*
 * Drives the login screen. The first Init queues UI, scene and role-preview bundles for loading.
 * When loading completes it builds the dialogs, two scene objects and one hidden preview object
 * per role, then shows the current role's preview. Later Init calls skip loading and build from
 * bundles already held. Button callbacks handle the daily login gift, the VIP gift and purchase,
 * and the novice pack, going through RoleDataManager and MallLogic. The class is a plain object
 * rather than a component, and Instance creates it on first use.
 */
using UnityEngine;
using VFS;
using System.Collections.Generic;      // 为了使用泛型类List<T>

/// <summary>
/// 登陆逻辑类
/// </summary>
public class LoginLogic : LogicBase {
    #region Private Member
    /// <summary>
    /// Created lazily by Instance with new, since the class is not a component.
    /// </summary>
    static   LoginLogic  s_Instance;
    /// <summary>
    /// These bundle paths are assigned in LoadAsset, which always runs before any Create method
    /// reads them, because m_isFirst only becomes true there.
    /// </summary>
    string m_SelectKey;                             // 选择界面
    string m_VIPDialogKey;
    string m_ActivityDialogKey;
    string m_LoginGiftKey;

    UILoginGiftDialog m_loginGiftDialog;
    UILoginSelectDialog m_LoginSelectDialog;
    UIVIPDialog m_VIPDialog;
    UIActivityDialog m_ActivityDialog;
    GameObject m_Scenario1;
    GameObject m_curplayer;
    /// <summary>
    /// Preview objects in the same order as m_playerResource, so the index is the role index.
    /// </summary>
    List<GameObject> m_allplayer;
    List<string> m_playerResource;
    /// <summary>
    /// Set once the first load is queued; after that, Init builds from already loaded bundles
    /// instead of loading again.
    /// </summary>
    bool m_isFirst = false;
    /// <summary>
    /// Cached novice pack name and cost; resVipNeed of 0 means the cache is not yet filled.
    /// </summary>
    string resName;
    int resVipNeed;
	string m_Scenario = "media/Scene/PlayGame/Start_Scenario_01.dat";
    #endregion

    #region Methods
    /// <summary>
    /// LoginLogic
    /// </summary>
    /// <returns></returns>
    public  static  LoginLogic  Instance() {
        if (s_Instance == null) {
            s_Instance = new LoginLogic();
        }
        return s_Instance;
    }

    /// <summary>
    /// 更新
    /// </summary>
    /// <param name="elapseTime"></param>
    public  override   void    Update(float elapseTime) {
    }

    /// <summary>
    /// Clear
    /// </summary>
    public  override   void    Clear() {
        base.Clear();
        if (m_LoginSelectDialog != null) {
            m_LoginSelectDialog.gameObject.SetActive(false);
        }
        if (m_VIPDialog != null) {
            m_VIPDialog.gameObject.SetActive(false);
        }
    }

    public override void Init() {
        // On re-entry the loading bar is not used, and CreateScenario does not run, because only
        // OnLoaded calls it.
        if (m_isFirst) {
            ShowLoginDialog();
            CreateVIPDialog();
            CreateScenario1();
            CreatePlayerAll();
            CreateActivityDialog();
        }
        else {
            LoadAsset();
        }
    }

    void LoadAsset() {
        // Preview resources are gathered only once, using the level-1 template of each role in
        // JobList, so the index of each entry matches the role index.
        if (m_playerResource == null) {
             m_playerResource = new List<string>();
             List<int> playerlist = RoleData.Instance().JobList;
            for (int i = 0; i < playerlist.Count; i++) {
                RoleTemplate rolet = RoleData.Instance().GetRoleTemp(playerlist[i], 1);
                m_playerResource.Add(rolet.ResourceName);
            }
        }
        m_SelectKey = "media/UI/LoginSelectDialog.dat";
        m_LoginGiftKey = "media/UI/LoginGiftDialog.dat";
        m_VIPDialogKey = "media/UI/VIPDialog.dat";
        m_ActivityDialogKey = "media/UI/ActivityDialog.dat";
        // This local list shadows the resName field and is the download list handed to the loader.
        List<string> resName = new List<string>();
        resName.Add("media/UI/Tutorial.dat");
        resName.Add("media/UI/PetDialog.dat");
        resName.Add("media/UI/MallItem.dat");
        resName.Add("media/UI/MallDialog.dat");
        resName.Add(m_ActivityDialogKey);
        resName.Add(m_LoginGiftKey);
        resName.Add(m_SelectKey);
        resName.Add(m_VIPDialogKey);
        resName.Add(GlobalStringData.Instance().Scenario);
        resName.Add(m_Scenario);
        List<MapPreLoadTemplate> map = MapPreLoadData.Instance().GetStartLoad();
        for (int i = 0; i < map.Count; i++) {
            // 尚未加入的资源，加入下载列表
            if (resName.IndexOf(map[i].Resource) < 0) {
                // The fixed entries above are added without a check, while map and role entries
                // are only added when absent, as checked by IndexOf.
                resName.Add(map[i].Resource);
            }
        }
        if (m_playerResource != null) {
            foreach (string temp in m_playerResource) {
                if (resName.IndexOf(temp) < 0) {
                    resName.Add(temp);
                }
            }
        }
        // m_isFirst is set as soon as the load is queued, before OnLoaded reports completion.
        AssetLoadManager.Instance().LoadAssets(ref resName, OnLoaded);
        m_isFirst = true;

    }

    public void UnloadAsset() {
        // Unity's object truth test is false for both null and destroyed objects.
        if (m_Scenario1) {
            Object.Destroy(m_Scenario1);
        }
        foreach ( GameObject p in  m_allplayer) {
            Object.Destroy(p);
        }
        // Clearing the list makes CreatePlayerAll or GetPlayer instantiate fresh previews next
        // time.
        m_allplayer = null;
        m_curplayer = null;
    }
    
    private void OnLoaded(float rate) {

        // Each rate is forwarded to the loading bar, and everything is built only once the rate
        // reaches 1.
        LoadingManager.Instance().SetProcess(rate);
        if (rate >= 1.0f) {
            CreateVIPDialog();
            CreateActivityDialog();
            ShowSelectDialog();
            // CreateScenario runs before CreatePlayerAll, which then calls into
            // CameraController.instance.
            CreateScenario();
            CreateScenario1();
            CreatePlayerAll();
            LoadingManager.Instance().CloseLoadingDialog();
            
            SystemNoticeManager.Instance().ShowSystemInfoDialog();
            // The gift popup is only requested while the tutorial is not open, with
            // CreateLoginGiftDialog passed as the callback.
            if (!TutorialManager.Instance().IsTutorialOpen()) {
                SpecialOp.Instance().PopupSome(0, 2, -1, CreateLoginGiftDialog, false);  
            }
            AudioManager.instance.PlayDialogAudio(GameDef.SOUND_LOGIN_CLICK);
        }
    }

    /// <summary>
    /// ShowLoginDialog
    /// </summary>
    public  void    ShowLoginDialog() {
        // The first show creates the dialog from its bundle, and later shows only reactivate it.
        if (m_LoginSelectDialog == null) {
            ShowSelectDialog();
        }
        else {
            m_LoginSelectDialog.gameObject.SetActive(true);
        }
    }

    public  void    ShowActivityDialog() {
        if (m_ActivityDialog != null) {
            m_ActivityDialog.gameObject.SetActive(true);
        }
    }

    void CreateActivityDialog() {
        AssetBundle dialog = AssetBundleManager.Instance().GetAssetBundle(m_ActivityDialogKey);
        if (dialog != null) {
            GameObject dlg = GUIManager.Instance().AddDialogToUI(dialog, true);
            if (dlg != null) {
                m_ActivityDialog = dlg.AddComponent<UIActivityDialog>();
                // Created hidden, and ShowActivityDialog is what makes it visible.
                dlg.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 创建场景
    /// </summary>
    void CreateScenario() {
        // Each call instantiates a new scene object that no field keeps.
        GameObject obj = Object.Instantiate(AssetBundleManager.Instance().GetAssetBundle(GlobalStringData.Instance().Scenario).mainAsset) as GameObject;
        obj.AddComponent<CameraController>();
        obj.SetActive(true);
        AudioContainer ct = obj.GetComponent<AudioContainer>();
        AudioManager.instance.InitAudio(ct);
    }
    
    //创建玩家角色
    void CreatePlayerAll() {
        // The previews are built only once. This is the same build as in GetPlayer, and each
        // preview starts inactive with its controller components.
        if (m_allplayer == null) {
            m_allplayer = new List<GameObject>();
            for (int i = 0; i < m_playerResource.Count; i++) {
                GameObject obj = Object.Instantiate(AssetBundleManager.Instance().GetAssetBundle(m_playerResource[i]).mainAsset as GameObject);
                obj.SetActive(false);
                obj.AddComponent<AnimationController>();
                obj.AddComponent<PlayerSwitch>();
                m_allplayer.Add(obj);
            }
        }
        // The current role index must be within range of m_playerResource, which follows
        // JobList.
        m_curplayer = m_allplayer[RoleDataManager.Instance().GetCurRoleIndex()];
        // Only the current role's preview is activated here, and the others stay hidden.
        m_curplayer.SetActive(true);
        m_curplayer.GetComponent<PlayerSwitch>().Init(PlayerSwitch.MOVE_NONE);
        CameraController.instance.Init(GameDef.CAMERA_FORWARD);
        CameraController.instance.startGame(m_curplayer.transform);
    }

    /// <summary>
    /// 创建场景
    /// </summary>
    void CreateScenario1() {
        if (m_Scenario1 == null) {
            m_Scenario1 = Object.Instantiate(AssetBundleManager.Instance().GetAssetBundle(m_Scenario).mainAsset) as GameObject;
        }
    }

    /// <summary>
    /// 创建选择界面
    /// </summary>
    void ShowSelectDialog() {
        AssetBundle dialog = AssetBundleManager.Instance().GetAssetBundle(m_SelectKey);
        if (dialog != null) {
            GameObject dlg = GUIManager.Instance().AddDialogToUI(dialog, true);
            if (dlg != null) {
                m_LoginSelectDialog = dlg.AddComponent<UILoginSelectDialog>();
            }
        }
    }

    private  void CreateLoginGiftDialog() {

        // Nothing is shown if today's gift was already received.
        if (RoleDataManager.Instance().GetTodayGiftFlag()) {
            return;
        }
        AssetBundle dialog = AssetBundleManager.Instance().GetAssetBundle(m_LoginGiftKey);
        if (dialog != null) {
            GameObject dlg = GUIManager.Instance().AddDialogToUI(dialog, true);
            if (dlg != null) {
                m_loginGiftDialog = dlg.AddComponent<UILoginGiftDialog>();
            }
        }
    }

    void CreateVIPDialog()
    {
        AssetBundle dialog = AssetBundleManager.Instance().GetAssetBundle(m_VIPDialogKey);
        if (dialog != null) {
            GameObject dlg = GUIManager.Instance().AddDialogToUI(dialog, true);
            if (dlg != null) {
                m_VIPDialog = dlg.AddComponent<UIVIPDialog>();
                // Created hidden until ShowVIPDialog.
                dlg.SetActive(false);
            }
        }
    }

    #region 按钮点击回调

    /// <summary>
    /// 登录按钮回调
    /// </summary>
    public  void    Login() {
        GameStepManager.Instance().SetNextStep(ObjectType.GAMESTEP_ROLESELECT, false);
    }

    /// <summary>
    /// 礼包领取
    /// </summary>
    public  void    LoginGiftGet() {
        // This only acts while the gift dialog is visible. It hides the dialog first, so a
        // repeated click finds it inactive and does nothing.
        if (m_loginGiftDialog != null && m_loginGiftDialog.gameObject.activeSelf) {
            m_loginGiftDialog.gameObject.SetActive(false);

            if (RoleDataManager.Instance().GetTodayGiftFlag()) {
                return;
            }

            // The daily flag is set before the item is granted.
            RoleDataManager.Instance().UpdateTodayGiftFlag(true);

            int count = RoleDataManager.Instance().GetTodayGiftCount();
            // Counts past the end reuse the last pack: with 3 packs and a count of 5, index 2 is
            // granted and the stored count becomes 3.
            if (count >= GlobalValueData.Instance().loginpacks.Count) {
                count = GlobalValueData.Instance().loginpacks.Count - 1;
            }

            MallLogic.Instance().ItemAddToRole(GlobalValueData.Instance().loginpacks[count]);
            RoleDataManager.Instance().UpdateTodayGiftCount(count + 1);
        }
    }

    /// <summary>打开VIP界面</summary>
    public void ShowVIPDialog() {
        if (m_VIPDialog != null) {
            m_VIPDialog.gameObject.SetActive(true);
            m_VIPDialog.InitInfo();
        }
    }

    /// <summary> VIP每天礼包 </summary>
    public void GetVIPGift() {
        RoleDataManager roleDataInstance = RoleDataManager.Instance();

        int count = roleDataInstance.GetVIPGiftCount();

        // A remaining count of 0 only logs; otherwise the count is lowered by one and stored
        // before the item is granted.
        if (count == 0) {
            DebugManager.Instance().Log("当天礼包已领取！");
            return;
        }
        else {
            count = count - 1;
        }
        //设置领取计数
        RoleDataManager.Instance().UpdataVIPGiftCount(count);
        AchievementManager.Instance().GetGiftItem(GlobalValueData.Instance().upgradePackageVIP, 3);
        SystemNoticeManager.Instance().ShowNotice(GlobalStringData.Instance().ReceiveSuccess, null, 1);

        // The dialog is refreshed after the grant.
        m_VIPDialog.InitInfo();
    }

    /// <summary>购买VIP</summary>
    public void BuyVIP() {
        MallLogic.Instance().OnMallItemBuyClick(GlobalValueData.Instance().vipCate);       
    }

    /// <summary>购买VIP成功</summary>
    public void BuyVIPSuccess() {
        RoleDataManager.Instance().UpdateVIP(true);
        SystemNoticeManager.Instance().ShowNotice(GlobalStringData.Instance().VipSuccess, null, 1);
        m_VIPDialog.RefreshUI();
   
    }

    /// <summary>
    /// Builds the previews like CreatePlayerAll but activates none of them and leaves the camera
    /// alone, and it also makes sure the second scene object exists. m_playerResource must already
    /// be filled by LoadAsset.
    /// </summary>
    public List<GameObject> GetPlayer() {
        if (m_allplayer == null) {
            m_allplayer = new List<GameObject>();
            for (int i = 0; i < m_playerResource.Count; i++) {
                GameObject obj = Object.Instantiate(AssetBundleManager.Instance().GetAssetBundle(m_playerResource[i]).mainAsset as GameObject);
                obj.SetActive(false);
                obj.AddComponent<AnimationController>();
                obj.AddComponent<PlayerSwitch>();
                m_allplayer.Add(obj);
            }
        }
        if (m_Scenario1 == null) {
            CreateScenario1();
        }
        return m_allplayer;
    }

    /// <summary>
    /// Returns null until LoadAsset has run once.
    /// </summary>
    public List<string> GetPlayerRes() {
        return m_playerResource;
    }

    void GetBuyNoviceInfo() {
        // The values are read from global data only while resVipNeed is 0, after which the cached
        // fields are reused.
        if (resVipNeed == 0) {
            GlobalStringData stringData = GlobalStringData.Instance();
            GlobalValueData valueData = GlobalValueData.Instance();

            DebugManager.Instance().Log("NOVICE=1");    //做缓存
            resName = stringData.NoviceName;
            resVipNeed = valueData.noviceVip;
        }
    }

    public void ShowNoviceDialog() {
        GetBuyNoviceInfo();
        // OnConfirmHanlder receives whether the player confirmed.
        SystemNoticeManager.Instance().ShowNotice2(resName, GlobalStringData.Instance().ReceiveBuy, OnConfirmHanlder, string.Empty);
    }

    //购买处理
    private void OnConfirmHanlder(bool confirm) {
        // A purchase happens only on confirmation and only if the role does not already hold the
        // novice gift, with resVipNeed passed to OnMallItemBuyClick.
        if (confirm && !RoleDataManager.Instance().HasNoviceGift()) {
            MallLogic.Instance().OnMallItemBuyClick(resVipNeed);
        }
    }

    public void RefreshUI() {
        // Nothing happens before the select dialog has been created.
        if (m_LoginSelectDialog != null) {
            m_LoginSelectDialog.RefreshUI();
        }
    }
    #endregion
    #endregion
}
