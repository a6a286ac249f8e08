/*
 * Singleton component that gathers asset paths, hands them to AssetLoadManager, and turns the
 * loader's progress callback into a caller delegate plus a completion event. PreLoadAll builds a
 * deduplicated list from every map's config and the preload table, LoadMapAsset takes a caller's
 * list, and LoadInfiniteAsset queues one fixed entity. All three share m_preLoadAssetList and
 * route progress to LoadProgressListener, which clears the loading state and raises LoadCompelete
 * at 100%. In PreLoadAll and LoadMapAsset, an empty list skips the loader and completes at once.
 * It also instantiates prefabs from bundles, reports game_state and unloads the other scenes'
 * assets on a scene change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VFS;

/// <summary> 管理所有加载过的资源，包括资源管理 </summary>
public class InfiniteAssetManager : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake, so Instance() returns null before that runs or when no such component exists.
    /// </summary>
    private static InfiniteAssetManager m_instance = null;
    /// <summary>
    /// Shared by every load entry point and passed by ref to AssetLoadManager. It is set to null
    /// when a load finishes, so each later load builds or assigns a new list.
    /// </summary>
    private List<string> m_preLoadAssetList = null;
    private int totalLoadCount = 0;

    public delegate void LoadProgress(float percent);
    /// <summary>
    /// Raised on completion and also directly by the empty-list shortcuts, so subscribers hear
    /// about the end whether or not the loader ran.
    /// </summary>
    public event EventHandler LoadCompelete = null;
    /// <summary>
    /// The caller's progress callback for the current load; it is dropped when the load completes.
    /// </summary>
    private LoadProgress innerProgress = null;

    public bool isLoading = false;
    public int game_state = 0; //0 login或欢迎 1 select 2 play

    #region 公共接口

    public static InfiniteAssetManager Instance()
    {
        return m_instance;
    }

    #endregion

    #region 生命周期

    void Awake()
    {
        m_instance = this;
    }

    void Start()
    {
    }

    /// <summary>
    /// 加载本地图的资源内容
    /// </summary>
    /// <param name="IProgress">加载过程函数</param>
    public void PreLoadAll(LoadProgress IProgress)
    {
        // Starts from a new list so that paths from a previous load are not carried over.
        m_preLoadAssetList = new List<string>();

        //地图资源
        List<MapResourceTemplate> mapResTable = MapResourceData.Instance().GetData();
        for (int i = 0; i < mapResTable.Count; i++)
        {
            // Each map resource names a config text, and its parsed records list the assets that
            // map uses.
            string config = AssetBundleManager.Instance().GetText(mapResTable[i].ResourceName);
            List<MapConfigTemplate> table = MapConfigData.Instance().GetConfigTemplate(config);

            foreach (MapConfigTemplate record in table)
            {
                string assetName = record.resourceName;
                // Records without a resource name are logged and skipped rather than being added
                // as null paths.
                if (assetName == null)
                {
                    DebugManager.Instance().Log("InfiniteAssetManager.PreLoadAll()MapConfigTemplate.resourceName = null, name: " + record.name);
                    continue;
                }

                // The IndexOf check keeps each path once across all maps and the preload table, so
                // an asset shared by several maps is loaded one time.
                if (m_preLoadAssetList.IndexOf(assetName) < 0)
                    m_preLoadAssetList.Add(assetName);
            }
        }
        //预加载资源
        List<MapPreLoadTemplate> preLoadData = MapPreLoadData.Instance().GetPreLoadData();
        for (int i = 0; i < preLoadData.Count; i++)
        {
            MapPreLoadTemplate preload = preLoadData[i];
            if (m_preLoadAssetList.IndexOf(preload.Resource) < 0)
                m_preLoadAssetList.Add(preload.Resource);
        }

        // Nothing to load: report 100% and raise LoadCompelete immediately without going through
        // AssetLoadManager. IProgress is called directly here, so it must be non-null.
        if (m_preLoadAssetList.Count == 0)
        {
            IProgress(1.0f);
            if (LoadCompelete != null)
                LoadCompelete.Invoke(this, EventArgs.Empty);
            return;
        }

        // Stored before the load starts because the loader reports back through
        // LoadProgressListener, which forwards to innerProgress.
        innerProgress = IProgress;
        AssetLoadManager.Instance().LoadAssets(ref m_preLoadAssetList, new AssetBundleLoadProgress(LoadProgressListener));
    }

    public void LoadMapAsset(ref List<string> assets, LoadProgress IProgress = null)
    {
        // Keeps the caller's own list rather than a copy and passes it by ref to the loader; a
        // null list throws at the Count check.
        m_preLoadAssetList = assets;
        if(assets.Count == 0)
        {
            if(IProgress != null)
                IProgress(1.0f);
            if (LoadCompelete != null)
                LoadCompelete.Invoke(this, EventArgs.Empty);
            return;
        }

        totalLoadCount = assets.Count;
        // Stays true until LoadProgressListener receives a percent of 1.0 or more.
        isLoading = true;
        innerProgress = IProgress;
        AssetLoadManager.Instance().LoadAssets(ref m_preLoadAssetList, new AssetBundleLoadProgress(LoadProgressListener));
    }

	/// <summary>
	/// 预加载即将用到的动态资源
	/// </summary>
	public void LoadInfiniteAsset()
	{
        // Queues a single fixed entity path and takes no progress callback, so the end of this
        // load is reported only through LoadCompelete.
        m_preLoadAssetList = new List<string>();
        //影子坐骑
        string horseShadow = "media/Entity/Npc/Npc_Horse_01.dat";
        m_preLoadAssetList.Add(horseShadow);

        totalLoadCount = m_preLoadAssetList.Count;
        isLoading = true;
        AssetLoadManager.Instance().LoadAssets(ref m_preLoadAssetList, new AssetBundleLoadProgress(LoadProgressListener));
	}
	
    /// <summary>
    /// Callback given to AssetLoadManager for every load. Below 1.0 it forwards percent to
    /// innerProgress. At 1.0 or above it clears isLoading and the list, raises LoadCompelete, then
    /// drops innerProgress without calling it, so the caller's delegate never receives the final
    /// 100%.
    /// </summary>
    void LoadProgressListener(float percent)
    {
        if (percent >= 1.0f)
        {
            isLoading = false;
            m_preLoadAssetList = null;

            //触发module加载完毕事件
            if (LoadCompelete != null)
                LoadCompelete.Invoke(this, EventArgs.Empty);

            if (innerProgress != null)
			    innerProgress = null;
        }
        else
        {
            if (innerProgress != null)
            {
                innerProgress(percent);
            }
        }
    }

    /// <summary>
    /// 产生Instance对象
    /// </summary>
    public GameObject GameObjectInstance(string path)
    {
        // Returns null when no bundle is held for this path, for example when the path was not
        // part of an earlier load.
        AssetBundle prefab = AssetBundleManager.Instance().GetAssetBundle(path);
        if (prefab == null)
        {
            return null;
        }

        // The as-cast yields null when mainAsset is not a GameObject, and Unity's bool check below
        // also treats a destroyed object as null.
        GameObject go = Instantiate(prefab.mainAsset) as UnityEngine.GameObject;

        if (go)
        {
            return go;
        }
        return null;
    }

    /// <summary>
    /// These three checks only read game_state; nothing in this class changes it.
    /// </summary>
    public bool IsInSelect()
    {
        return this.game_state == 1;
    }

    public bool IsInLogin()
    {
        return this.game_state == 0;
    }

    public bool IsInGame()
    {
        return this.game_state == 2;
    }

    public void DisposeObj(GameObject obj)
    {
        Destroy(obj);
    }

    /// <summary>
    /// 在跳转场景时清理废弃资源
    /// </summary>
    public void Clear(ObjectType type)
    {
        // Entering play unloads the select and login assets. Any other type unloads the play
        // assets and reinitialises DisplayManager.
        if (type == ObjectType.GAMESTEP_PLAY)
        { 
            PlayerSelectLogic.Instance().UnloadAsset();
            LoginLogic.Instance().UnloadAsset();
        }
        else
        {
            PlayLogic.Instance().UnloadAsset();
            DisplayManager.Instance().Init();
        }
    }

    #endregion
}
