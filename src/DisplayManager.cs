/*
 * A lazily created singleton that asks for the four sky box bundles to be loaded and shows the
 * begin scene once loading reports full progress. SwitchScene destroys the current sky box object,
 * creates the one for the new index from its bundle, and copies that object's SceneConfig lighting
 * and fog into RenderSettings. SwitchScene reads the bundles that Init's load request asked for.
 */
using UnityEngine;
using System.Collections.Generic;
using VFS;

public class DisplayManager
{
	private static DisplayManager instance;
	
	/// <summary>
	/// Starts at -1 so the first switch, even to SCENE_INDEX_BEGIN (0 by default), is never skipped
	/// as a repeat.
	/// </summary>
	private int sceneIndex = -1;
	private GameObject scene;

	public static DisplayManager Instance()
	{
		if (instance == null)
		{
			instance = new DisplayManager();
		}
		return instance;
	} 
	
	public void Init()
	{
		List<string> assetNameList = new List<string>();
		assetNameList.Add(GameDef.SKYBOX_01);
		assetNameList.Add(GameDef.SKYBOX_02);
		assetNameList.Add(GameDef.SKYBOX_03);
		assetNameList.Add(GameDef.SKYBOX_BEGIN);
		AssetLoadManager.Instance().LoadAssets(ref assetNameList, DisplayManager_OnUpdateProgress);
	}
	
	private void DisplayManager_OnUpdateProgress(float progress)
	{
		if (progress >= 1f)
		{
			SwitchScene(GameDef.SCENE_INDEX_BEGIN);
		}
	}
	
	/// <summary>
	/// 根据场景索引切换场景
	/// </summary>
	/// <param name="index"></param>
	public void SwitchScene(int index)
	{
		if (sceneIndex == index)
		{
			return;
		}

		sceneIndex = index;

		// 释放原环境
		if (scene != null)
		{
			MonoBehaviour.Destroy(scene);
		}
		
		//切换环境
		if (index == GameDef.SCENE_INDEX_01)
		{
			// 加载天空盒以及相关特效
			scene = MonoBehaviour.Instantiate(AssetBundleManager.Instance().GetAssetBundle(GameDef.SKYBOX_01).mainAsset) as GameObject;
		}
		else if (index == GameDef.SCENE_INDEX_02)
		{
			// 加载天空盒以及相关特效
			scene = MonoBehaviour.Instantiate(AssetBundleManager.Instance().GetAssetBundle(GameDef.SKYBOX_02).mainAsset) as GameObject;
		}
		else if (index == GameDef.SCENE_INDEX_03)
		{
			// 加载天空盒以及相关特效
			scene = MonoBehaviour.Instantiate(AssetBundleManager.Instance().GetAssetBundle(GameDef.SKYBOX_03).mainAsset) as GameObject;
		}
		else if (index == GameDef.SCENE_INDEX_BEGIN)
		{
			scene = MonoBehaviour.Instantiate(AssetBundleManager.Instance().GetAssetBundle(GameDef.SKYBOX_BEGIN).mainAsset) as GameObject;
		}
		
		// The new sky box root must carry a SceneConfig; near and far set the linear fog bounds,
		// while density is what the exponential fog modes use.
		SceneConfig sceneConfig = scene.GetComponent<SceneConfig>();
		// 设置光照参数
		RenderSettings.ambientLight = sceneConfig.ambColor;
		
		// 设置雾效
		RenderSettings.fogColor = sceneConfig.fogColor;
		RenderSettings.fogStartDistance = sceneConfig.near;
		RenderSettings.fogEndDistance = sceneConfig.far;
		RenderSettings.fogDensity = sceneConfig.density;
	}
}
