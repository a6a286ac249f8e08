/*
 * Downloads queued urls one after another. Each result, a bundle, its text and a copy of its
 * bytes, is kept in a pool keyed by url for the getters. LoadQueue starts the chain; every
 * finished download stores its entry, drops the queue head and starts the next one, while a
 * progress callback receives the overall fraction. The instance is registered in Awake, so
 * Instance returns null until then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace VFS
{
	public class AssetBundleManager : MonoBehaviour
	{
		public AssetBundleManager()
		{
		}
		
		public static AssetBundleManager Instance()
		{
			return instance;
		}
		
		void Awake()
		{
			// A later Awake replaces the registered instance.
			instance = this;
			pool = new Dictionary<string, AssetBundleRef>();
			_downloader.progressHandle += OnDownLoadProgress;
			_downloader.completeHandle += OnDownLoadComplete;
		}
		
		/// <summary>
		/// An unknown url is ignored; otherwise the bundle is unloaded and the cleared entry goes
		/// back to the reuse list.
		/// </summary>
		public void DeleteAssetBundle(string url, bool unloadAllLoadedObjects = false)
		{
			AssetBundleRef info;
			if (!pool.TryGetValue(url, out info))
			{
				return;
			}
			
			info._bundle.Unload(unloadAllLoadedObjects);
			
			pool.Remove(url);
			
			AssetBundleRef.ToPool( info );
		}
		
		/// <summary>
		/// The getters return null for a url not in the pool, and log only when _isLogNeeded is
		/// set.
		/// </summary>
		public AssetBundle GetAssetBundle(string url)
		{
			AssetBundleRef info;
			if (pool.TryGetValue(url, out info))
			{
				return info._bundle;
			}
			
			if (_isLogNeeded)
				DebugManager.Instance().Log("can't find the assetBundle"+url);
			
			return null;
		}
		
		public string GetText(string url)
		{
			AssetBundleRef info;
			if (pool.TryGetValue(url, out info))
			{
				return info._text;
			}
			
			if (_isLogNeeded)
				DebugManager.Instance().Log("can't find the assetBundle" + url);
			
			return null;
		}
		
		public byte[] GetBytes(string url)
		{
			AssetBundleRef info;
			if (pool.TryGetValue(url, out info))
			{
				if(info._bytes == null)
				{
					DebugManager.Instance().Log("bytes is empty" + url);
				}
				return info._bytes;
			}
			
			if (_isLogNeeded)
				DebugManager.Instance().Log("can't find the assetBundle" + url);
			
			return null;
		}
		
		public void EnqueueWithName(string url)
		{
			AssetQueueInfo info = new AssetQueueInfo();
			info._url = url;
			info._name = url;
			queue.Add(info);
			
			if (_isLogNeeded)
				DebugManager.Instance().Log("enqueue with name"+url);
		}
		
		public bool IsExisted(string url)
		{
			if (url == null)
			{
				DebugManager.Instance().Log("AssetBoundleManager.IsExisted() url is null");
				return false;
			}
			AssetBundleRef info;
			pool.TryGetValue(url, out info);
			if (info == null)
				return false;
			return true;
		}
		
		public bool IsLoading()
		{
			return _isLoading;
		}
		
		public void LoadQueue(AssetBundleLoadProgress pfunc)
		{
			// A call while loading is ignored, keeping the earlier callback. With an empty queue,
			// the callback fires once with 1.0.
			if (_isLoading == true)
				return;
			_progess = pfunc;
			_maxCount = queue.Count;
			_curProgress = 0.0f;
			_isLoading = true;
			LoadComplete();
		}
		
		void LoadComplete()
		{
			// Completed fraction: with 4 queued and 3 left, 1 - 3/4 = 0.25.
			_curProgress = queue.Count > 0 ? 1.0f-(float)queue.Count/(float)_maxCount : 1.0f;
			
			if (queue.Count > 0)
			{
				LoadFromQueue();
			}
			else
			{
				_isLoading = false;
			}
			
			if(_progess != null)
				_progess(_curProgress);
		}
		
		void LoadFromQueue()
		{
			if (queue.Count == 0)
			{
				_isLoading = false;
				
				if (_progess != null)
					_progess(1.0f);
				return;
			}
			
			// The head stays in the queue until its download completes, so queue order is download
			// order.
			AssetQueueInfo q = queue[0];
			_downloader._url = q._url;
			StartCoroutine(_downloader.DownloadAssetBundle());
		}
		
		void OnDownLoadProgress(float progress)
		{
			// The current file's own progress fills its 1/_maxCount share, scaled by 0.99 so it
			// stays below the value its completion reports. With 4 files, 0.25 already done and
			// the file half loaded: 0.25 + 0.25 * 0.5 * 0.99 = 0.37375.
			float real_progress = _curProgress + 1.0f/_maxCount*Math.Min(1.0f, progress)*0.99f;
			
			if (_progess != null)
				_progess(real_progress);
			
			if (_isLogNeeded)
				DebugManager.Instance().Log(real_progress);
		}
		
		void OnDownLoadComplete()
		{
			if (_isLogNeeded)
				DebugManager.Instance().Log("Load One File complete");
			
			AssetQueueInfo q = queue[0];
			
			AssetBundleRef info;
			pool.TryGetValue(q._url, out info);
			// A url already in the pool keeps its first entry, and the new download is not stored.
			if (info == null)
			{
				info = AssetBundleRef.FromPool();
				info._path = q._url;
				info._bundle = _downloader.Bundle;
				info._text = _downloader.Text;
				if (_downloader.Data != null)
				{
					// The bytes are copied so the pool entry keeps its own array.
					info._bytes = new byte[_downloader.Data.Length];
					_downloader.Data.CopyTo(info._bytes, 0);
				}
				pool.Add(q._url, info);
			}
			
			AssetQueueInfo.ToPool(q);
			queue.RemoveAt(0);
			
			LoadComplete();
		}
        
		void Update()
		{
			if (_isLoading == true)
			{
				if (_downloader != null)
				{
					_downloader.Update();
				}
			}
		}

		/// <summary>
		/// Clears the pool.
		/// </summary>
		public void ClearPool()
		{
			// Unlike DeleteAssetBundle, this neither unloads bundles nor returns entries to the
			// reuse list.
			pool.Clear ();
		}
		
		private static AssetBundleManager instance;
		
		private List<AssetQueueInfo> queue = new List<AssetQueueInfo>();
		private Dictionary<string, AssetBundleRef> pool;
		private AssetDownload _downloader = new AssetDownload();
		
		private bool _isLoading = false;
		private bool _isLogNeeded = false;//是否需要不停输出日志
		
		private int _maxCount = 0;
		private float _curProgress = 0.0f;
		
		/// <summary>
		/// LoadQueue assigns _progess outright, replacing any handlers added through this event.
		/// </summary>
		public event AssetBundleLoadProgress progressHandle {add{_progess+=value;}remove{_progess-=value;}}
		private AssetBundleLoadProgress _progess;
	}
	
	/// <summary>
	/// Queue entries with a reuse list. Reset clears nothing, so a reused entry keeps its old url
	/// and name until they are set. EnqueueWithName creates entries directly rather than taking
	/// them from the list.
	/// </summary>
	internal class AssetQueueInfo
	{
		public AssetQueueInfo()
		{
		}
		
		public static AssetQueueInfo FromPool()
		{
			AssetQueueInfo info;
			if(pool.Count > 0)
			{
				info = pool[0];
				pool.RemoveAt(0);
			}
			else
			{
				info = new AssetQueueInfo();
			}
			return info;
		}
		
		public static void ToPool(AssetQueueInfo info)
		{
			if(info == null)
				return;
			info.Reset();
			// An entry already in the list is not added twice.
			if(pool.IndexOf(info) != -1)
			{
				return;
			}
			pool.Add( info );
		}
		
		public AssetQueueInfo Reset()
		{
			return this;
		}
		
		public string _url;
		public string _name;
		
		static List<AssetQueueInfo> pool = new List<AssetQueueInfo>();
	}

	/// <summary>
	/// A pooled record of one download; Reset clears every field before it returns to the reuse
	/// list.
	/// </summary>
	internal class AssetBundleRef
	{
		public AssetBundleRef()
		{
		}
		
		public static AssetBundleRef FromPool()
		{
			AssetBundleRef info;
			if(pool.Count > 0)
			{
				info = pool[0];
				pool.RemoveAt(0);
			}
			else
			{
				info = new AssetBundleRef();
			}
			return info;
		}
		
		public static void ToPool(AssetBundleRef info)
		{
			if(info == null)
				return;
			info.Reset();
			if(pool.IndexOf(info) != -1)
			{
				return;
			}
			pool.Insert(pool.Count, info);
		}
		
		public AssetBundleRef Reset()
		{
			_bundle = null;
			_path = null;
			_bytes = null;
			_text = null;
			return this;
		}
		
		public AssetBundle _bundle;
		public string _text;

        public byte[] _bytes;   // 保存加载进来的Asset的原始数据
		public string _path;
		static List<AssetBundleRef> pool = new List<AssetBundleRef>();
	}
}
