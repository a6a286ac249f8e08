using System;
using System.Collections.Generic;
namespace VFS
{
	/// <summary>
	/// Pooled holder for one load batch, made of asset names and a progress callback. FromPool
	/// reuses the oldest pooled instance or creates a new one, and ToPool clears an instance before
	/// returning it to the pool.
	/// </summary>
	internal class AssetLoadHelper
	{
		private List<string> _assets;
		private AssetBundleLoadProgress _callback;
		public AssetLoadHelper()
		{
			_assets = new List<string>();
		}
		private static List<AssetLoadHelper> m_pool = new List<AssetLoadHelper>();
		public List<string> AssetNames
		{
			get { return _assets; }
			set { _assets = value; }
		}
		public AssetBundleLoadProgress callback
		{
			get { return _callback; }
			set { _callback = value; }
		}
		public static AssetLoadHelper FromPool()
		{
			AssetLoadHelper a;
			if (m_pool.Count > 0)
			{
				a = m_pool[0];
				m_pool.RemoveAt(0);
				return a;
			}
			a = new AssetLoadHelper();
			return a;
		}

		public static void ToPool(AssetLoadHelper v)
		{
			if( v == null )
				return;
			v.Reset();
			// Skipping an instance already in the pool stops FromPool from handing the same object
			// out twice.
			if (m_pool.IndexOf(v) != -1)
				return;
			m_pool.Add(v);
		}
		public AssetLoadHelper Reset()
		{
			// _DeleAssets returns true for every name, so RemoveAll empties the list while keeping
			// the same list object.
			_assets.RemoveAll( _DeleAssets );
			_callback = null;
			return this;
		}

		private static bool _DeleAssets(string e)
		{
			return true;
		}

	}
}
