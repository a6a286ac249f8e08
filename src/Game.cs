/*
 * Boots the game: Awake finds the GUI root and splash object and sets UI scaling, and Start
 * registers analytics with a channel read from app metadata, caps the frame rate and starts a
 * two-stage asset load. The first stage loads fixed UI bundles, and when its progress reaches 1
 * the handler fetches special config and loads the data files listed by DataManager. When that
 * second stage completes, data is loaded, the splash is hidden, role and purchase logic start, the
 * login step is queued and map resources preload. Pause and focus changes toggle play status while
 * playing, and Escape exits only when nothing else is active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VFS;

public class Game : MonoBehaviour
{
    UIRoot m_uiroot;
    GameObject m_goSplash;
    /// <summary>
    /// Static so that Start can set it and OnAllLoadOk can log it after both load stages finish.
    /// </summary>
    static string channelname = null;

    void Awake()
    {
        Config.ach = "1.0.0";

        GameObject goroot = GameObject.Find("GUIRoot");
        if (null != goroot)
        {
            m_uiroot = goroot.GetComponent<UIRoot>();
        }

        Transform trans = goroot.transform.FindChild("Splash");
        if (trans != null)
        {
            m_goSplash = trans.gameObject;
        }

        Config.aci = Application.streamingAssetsPath + "/";
        m_uiroot.scalingStyle = UIRoot.Scaling.ConstrainedOnMobiles;
        UnityEngine.Debug.Log(Config.aci);

        System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
    }

    void Start()
    {
        channelname=MetaInfo.GetApplicationMetaData("UMENG_CHANNEL");
        if(string.IsNullOrEmpty(channelname))
        {
            // An empty or missing metadata value falls back to "Test", so analytics always gets a
            // non-empty channel.
            channelname="Test";
        }
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", channelname);
        Umeng.Analytics.SetLogEnabled(false);
        Umeng.Analytics.UpdateOnlineConfig();

        
        Application.targetFrameRate = 60;

        StartProgress();
        DataManager.Instance().Init();
    }

    void StartProgress()
    {
        List<string> ressource = new List<string>();
        ressource.Add("media/UI/Font/NormalFont.dat");
        ressource.Add("media/UI/CommonPrefab.dat");
        ressource.Add("media/UI/SubCommonPrefab.dat");
        ressource.Add("media/UI/SubCommonPrefab1.dat");
        ressource.Add("media/UI/LoadingDialog.dat");
        ressource.Add("media/UI/DebugDialog.dat");

        AssetLoadManager.Instance().LoadAssets(ref ressource, new AssetBundleLoadProgress(OnLoadOk));
  
    }

    void OnLoadOk(float tick)
    {
        // Partial progress ticks are ignored, so the data files load only after the UI bundles
        // report completion.
        if (tick >= 1.0f)
        {
            //首先请求特殊的数据
            SpecialOp.Instance().FetchConfig();

            List<string> arlDataFiles = DataManager.Instance().GetUrls();

            AssetLoadManager.Instance().LoadAssets(ref arlDataFiles, new AssetBundleLoadProgress(OnAllLoadOk));
        }
    }


    void OnApplicationPause(bool pauseStatus)
    {
        if(pauseStatus)
         {
             // Only the pausing side acts; resuming does not call ChangeGameStatus.
             if (PlayLogic.Instance().isPlaying == true )
            {
                PlayLogic.Instance().ChangeGameStatus();
            }
         }
    }

    void OnApplicationFocus(bool focusStatus)
    {
        // Unlike pause, this runs on both focus loss and focus gain whenever play is active.
        if (PlayLogic.Instance().isPlaying == true)
        {
            PlayLogic.Instance().ChangeGameStatus();
        }
    }

    void LoadMapRes()
    {
        #region 图片预加载
        List<string> ressource = MapResourceData.Instance().GetAllResource();
        AssetLoadManager.Instance().LoadAssets(ref ressource, new AssetBundleLoadProgress(OnLoadMapRes));
        #endregion
    }
    void OnLoadMapRes(float tick)
    {
    }

    void OnAllLoadOk(float tick)
    {
        if (tick >= 1.0f)
        {
            DataManager.Instance().LoadAll();

            LoadingManager.Instance().ShowLoadingDialog(true);

            DebugManager.Instance().Log("UMENG_CHANNEL=" + channelname);


            // Escape handling in Update checks this object's active state, so Escape is ignored
            // until this line runs.
            m_goSplash.SetActive(false);

            RoleDataManager.Instance().InitData();

            IAPLogic.Init();

            GameStepManager.Instance().SetNextStep(ObjectType.GAMESTEP_LOGIN, false);

            LoadMapRes();
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (PlayLogic.Instance().isPlaying == true || PlayLogic.Instance().isOpening == true || PlayLogic.Instance().isGuideStatus==true || LoadingManager.Instance().IsLoading() == true || m_goSplash.gameObject.activeSelf == true)
            {
                return;
            }

            IAPLogic.Exit();
        }
    }
}
