/*
 * A singleton MonoBehaviour shows, updates and hides a loading progress dialog, with a particle
 * star effect that slides sideways as progress grows. ShowLoadingDialog builds the dialog on first
 * use, resets it to zero and starts the star. SetProcess passes progress to the dialog and moves
 * the star, and CloseLoadingDialog sets progress to 1 and hides both. The star is loaded
 * asynchronously through AssetLoadManager and only exists once the StarFx callback sees a rate of
 * 1, so earlier progress updates move no star. Instance returns the component set in the latest
 * Awake, and returns null before any Awake has run.
 */
using UnityEngine;
using System.Collections.Generic;
using VFS;

/// <summary>
/// 进度条控制类
/// </summary>
public class LoadingManager : MonoBehaviour {

    #region Member
    /// <summary>
    /// Assigned in Awake, so Instance returns null until this component has woken.
    /// </summary>
    static  LoadingManager s_Instance;          // 静态引用

    /// <summary>
    /// Stays null until CreateLoadingDialog finds its bundle, so every public method checks it
    /// before use.
    /// </summary>
    UILoadingDialog m_LoadingDialog;            // 进度条节目
    /// <summary>
    /// Created once in StarFx, then reused by reactivating it on later shows.
    /// </summary>
    GameObject _starFX;
    string m_LoadingDialogResPath = "media/UI/LoadingDialog.dat";      // 进度条界面资源文件路径
    string m_starFX = "media/Entity/Effect/star.dat";
    #endregion

    #region Public Method
    public  static LoadingManager Instance() {
        return s_Instance;
    }

    void Awake() {
        s_Instance = this;
    }

    /// <summary>
    /// 是否开启加载
    /// </summary>
    /// <returns></returns>
    public bool IsLoading() {
        // Before the dialog has been created, loading counts as off.
        if (m_LoadingDialog == null) {
            return false;
        }
        return  m_LoadingDialog.gameObject.activeSelf;
    }

    /// <summary>
    /// 显示加职进度条对话框
    /// </summary>
    public void ShowLoadingDialog(bool isTip) {
        // The dialog is built lazily on first show. If its asset bundle is not loaded yet,
        // CreateLoadingDialog leaves the field null and nothing is shown.
        if (m_LoadingDialog == null) {
            CreateLoadingDialog();
            if (m_LoadingDialog == null) {
                return;
            }
        }
        m_LoadingDialog.InitInfo(isTip);      // 初始化进度条界面
        m_LoadingDialog.gameObject.SetActive(true); // 显示进度条界面
        // Reset to zero on every show, so a reused dialog does not start from the value it had
        // when it was last closed.
        m_LoadingDialog.SetLoadingProcess(0.0f);    // 设置进度条进度

        // The first call starts an asynchronous load, and later calls re-enable the existing
        // effect and return it to its start position.
        CreateStarFx();
    }
    


    /// <summary>
    /// 设置进度
    /// </summary>
    /// <param name="process"></param>
    public void SetProcess(float process) {
        if (m_LoadingDialog != null) {
            m_LoadingDialog.SetLoadingProcess(process);
            // The star only moves while the dialog exists, even if the effect itself has loaded.
            MoveStar(process);
        }
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void CloseLoadingDialog() {
        if (m_LoadingDialog != null) {
            // The bar is set to full before the dialog is hidden, and the star is only hidden when
            // the dialog exists.
            m_LoadingDialog.SetLoadingProcess(1.0f);
            m_LoadingDialog.gameObject.SetActive(false);
            if (_starFX != null) {
                _starFX.gameObject.SetActive(false);
            }
        }
    }
    #endregion

    #region Private Method

    /// <summary>
    /// Load-progress callback that ignores partial rates and only builds the dialog once the rate
    /// reaches 1.
    /// </summary>
    private void OnLoadingComplete(float rate) {
        if (rate >= 1.0f) {
            CreateLoadingDialog();
        }
    }

    /// <summary>
    /// 创建进度条界面对
    /// </summary>
    private void CreateLoadingDialog() {
        AssetBundle dialog = AssetBundleManager.Instance().GetAssetBundle(m_LoadingDialogResPath);
        if (dialog != null) {
            // The dialog is only added when its bundle is already available, and otherwise
            // m_LoadingDialog stays null.
            GameObject dlg = GUIManager.Instance().AddDialogToUI(dialog, false);
            m_LoadingDialog = dlg.AddComponent<UILoadingDialog>();
        }
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so the string id falls in [min,
    /// max) of the tips range when isTip is true and of the joke range otherwise.
    /// </summary>
    public string GetRandomTipsStr(bool isTip) {
        if (isTip == true) {
            return GlobalStringData.Instance().GetValue(Random.Range(GlobalValueData.Instance().mincounttips, GlobalValueData.Instance().maxcounttips));
        } else {
            return GlobalStringData.Instance().GetValue(Random.Range(GlobalValueData.Instance().mincountjoke, GlobalValueData.Instance().maxcountjoke));
        }
    }

    /// <summary>
    /// CreateStarFx
    /// </summary>
    void CreateStarFx() {
        if (_starFX == null) {
            List<string> nameList = new List<string>();
            nameList.Add(m_starFX);
            AssetLoadManager.Instance().LoadAssets(ref nameList, StarFx);
        }
        else {
            _starFX.SetActive(true);
            // This is the same start position that StarFx uses and that MoveStar gives at progress
            // 0.
            Vector3 pos = new Vector3(-0.5f, -0.8f, -2.0f);
            _starFX.transform.localPosition = pos;
        }
    }

    //移动星星
    void MoveStar(float process) {
        if (_starFX != null) {
            // The x position follows progress linearly: 0 gives -0.5, 0.5 gives 0.0 and 1 gives
            // 0.5, while y and z stay fixed.
            Vector3 pos = new Vector3(-0.5f + process, -0.8f, -2.0f);
            _starFX.transform.localPosition = pos;
        }
    }

    void StarFx(float rate) {
        // Rates below 1 are progress reports and are ignored.
        if (rate >= 1) {
            AssetBundle bundle = AssetBundleManager.Instance().GetAssetBundle(m_starFX);
            _starFX = Instantiate(bundle.mainAsset) as GameObject;
            _starFX.SetActive(true);
            Vector3 pos = new Vector3(-0.5f, -0.8f, -2.0f);
            // The layer is applied to the whole hierarchy, because SetToLayer recurses into each
            // child.
            LogicHelper.Instance().SetToLayer(_starFX.transform,10);
            _starFX.transform.localPosition = pos;
            ParticleSystem[] systems = _starFX.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < systems.Length; ++i) {
                systems[i].gameObject.AddComponent<SZUIRenderQueueToWidget>();
            }
        }
    }
    #endregion
}
