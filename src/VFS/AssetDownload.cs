using UnityEngine;
using System.Collections.Generic;

namespace VFS
{
	internal class AssetDownload
	{
		const int LR = 64;
		WWW www;
		AssetBundle bundle;
		string text;
		byte[] data;
		string assetName;
		bool isDone;
		float lastProgress;

		static readonly byte[] HEAD_U = { 85, 110, 105, 116, 121, 87, 101, 98 };
		static readonly byte[] V = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
		static readonly int LN = HEAD_U.Length;
		static readonly char[] devideChar = { '/', '\\' };

		public event AssetBundleLoadProgress progressHandle;
		public event AssetBundleLoadComplete completeHandle;

		/// <summary>
		/// Asset path of the next download, relative to Config.aci.
		/// </summary>
		public string _url;

		/// <summary>
		/// Loads Config.aci + _url through WWW, hands on its text and bytes and, for a bundle file,
		/// its AssetBundle, then raises completeHandle. A failed load hands on nothing, with WWW's
		/// error logged, so the queue goes on.
		/// </summary>
		public System.Collections.IEnumerator DownloadAssetBundle()
		{
			string url = _url;
			Reset();
			assetName = url;
			bundle = null;
			text = null;
			data = null;
			www = new WWW(Config.aci + url);
			yield return www;
			if (string.IsNullOrEmpty(www.error)) {
				data = www.bytes;
				text = www.text;
				bundle = www.assetBundle;
			} else {
				DebugManager.Instance().Log(www.error);
			}
			isDone = true;
			if (completeHandle != null) {
				completeHandle();
			}
		}

		public string AssetName
		{
			get { return assetName; }
			set { assetName = value; }
		}

		/// <summary>
		/// lastProgress is kept, so after reuse the first Update fires only if progress differs
		/// from the old value.
		/// </summary>
		public void Reset()
		{
			if (www != null) {
				www.Dispose();
				www = null;
			}
			isDone = false;
			assetName = null;
		}

		/// <summary>
		/// Headers whose first LN bytes equal HEAD_U are left as they are. Any other header has its
		/// first LR bytes XORed in place with a key made from the file name, so ab must hold at
		/// least LR bytes.
		/// </summary>
		void dexor( string filename, byte[] ab )
		{
			var pass = false;
			for (int i = 0; i < LN; ++i) {
				if (ab[i] != HEAD_U[i]) {
					pass = true;
					break;
				}
			}
			if (!pass) {
				return;
			}
			// ln is used as a divisor, so the file name after the last separator must not be
			// empty.
			byte[] bytes = nm(filename);
			var ln = bytes.Length;
			for (int i = 0; i < LR; ++i) {
				ab[i] ^= bytes[i % ln];
			}
		}
		/// <summary>
		/// Keeps the text after the last '/' or '\\', or the whole string when neither occurs. It
		/// then upper-cases it, so the key ignores the name's case, and XORs the UTF-8 bytes with
		/// V, repeating every LN bytes. For example, "data/a.ab" keys on the bytes of "A.AB".
		/// </summary>
		static byte[] nm(string tmp)
		{
			string name = tmp.Substring(tmp.LastIndexOfAny( devideChar )+1 ).ToUpper();
			byte[] ret = System.Text.Encoding.UTF8.GetBytes( name );
			for (int i = 0, list = ret.Length; i < list; ++i) {
				ret[i] ^= V[i % LN];
			}
			return ret;
		}

		/// <summary>
		/// Fires progressHandle only when Progress has changed since the last call, not on every
		/// frame.
		/// </summary>
		public void Update()
		{
			float p = Progress;
			if (p != lastProgress) {
				lastProgress = p;
				if (progressHandle != null) {
					progressHandle(Progress);
				}
			}
		}

		/// <summary>
		/// Returns 1 once done, the request's progress while a request exists, and 0 otherwise.
		/// </summary>
		public float Progress
		{
			get {
				if (isDone) {
					return 1f;
				}
				if (www != null) {
					return www.progress;
				}
				return 0f;
			}
		}

		public AssetBundle Bundle
		{
			get { return bundle; }
		}

		public string Text
		{
			get { return text; }
		}

		public byte[] Data
		{
			get { return data; }
		}
	}

	/// <summary>
	/// Runs batches of asset names one at a time. Assets[0] is always the batch being loaded.
	/// </summary>
	public class AssetLoadManager : MonoBehaviour
	{
		// variable definition region start
		static AssetLoadManager self;
		AssetBundleManager manger;
		List<AssetLoadHelper> Assets;
		AssetLoadHelper helpher = AssetLoadHelper.FromPool ();
		// variable definition region end
		public static AssetLoadManager Instance ()
		{
			return self;
		}

		void Awake ()
		{
			self = this;
			Assets = new List<AssetLoadHelper> ();
		}
		// Use this for initialization
		void Start ()
		{
			manger = AssetBundleManager.Instance();
		}

		// Update is called once per frame
		void Update ()
		{

		}

		/// <summary>
		/// Names collect in helpher until LoadCurQueue submits them as one batch.
		/// </summary>
		public void Enque( ref List<string> lst )
		{
			foreach( var e in lst )
			{
				helpher.AssetNames.Add( e );
			}
		}

		public void LoadCurQueue( AssetBundleLoadProgress callback )
		{
			helpher.callback = callback;
			Assets.Add( helpher );
			helpher = AssetLoadHelper.FromPool();
			Load(true);
		}

		public void LoadAssets( ref List<string> lst, AssetBundleLoadProgress func )
		{
			if( lst == null )
				return;
			if( lst.Count == 0 )
				return;
			AssetLoadHelper AssetHelper = AssetLoadHelper.FromPool ();
			foreach (var r in lst) {
				AssetHelper.AssetNames.Add (r);
			}
			AssetHelper.callback = func;
			Assets.Add (AssetHelper);
			Load(false);
		}

		/// <summary>
		/// Returns quietly while the manager is missing or busy. A waiting batch starts when _Load
		/// finishes the current one.
		/// </summary>
		void Load( bool bQueue = false )
		{
			if (!manger)
				return;
			if (manger.IsLoading ())
				return;
			if( Assets.Count == 0 )
				return;
			AssetLoadHelper AssetHelper = Assets[0];
			if (AssetHelper.AssetNames.Count > 0 || bQueue)
			{
				if (AssetHelper.AssetNames.Count > 0)
				{
					//加入队列
					foreach (var e in AssetHelper.AssetNames)
					{
						if (manger.IsExisted(e))
							continue;
						manger.EnqueueWithName(e);
					}
					//开始下载
					manger.LoadQueue(new AssetBundleLoadProgress(_Load));
				}
				else
					_Load( 1 );
			}
			else
				_Load( 1 );
		}

		/// <summary>
		/// The callback is read before ToPool, because Reset clears it. The batch is removed before
		/// the callback runs, and then the next batch starts.
		/// </summary>
		void _Load( float fPercent )
		{
			if( Assets.Count == 0 )
			{
				DebugManager.Instance ().Log( "Empty Array");
				return;
			}
			AssetLoadHelper AssetHelper = Assets[0];
			if (fPercent >= 1.0f) {
				AssetBundleLoadProgress callback = AssetHelper.callback;
				AssetLoadHelper.ToPool (AssetHelper);
				Assets.RemoveAt (0);
				if (callback != null)
					callback (fPercent);
				Load ();
			} else if( AssetHelper != null )
			{
				AssetBundleLoadProgress callback = AssetHelper.callback;
				if( callback != null)
					callback( fPercent );
			}
		}
		/// <summary>
		/// Dropped batches go back to no pool and get no callback. A batch still loading stays at the
		/// head without its callback, so that the end of its load starts the next batch.
		/// </summary>
		public void Clear()
		{
			int keep = manger && manger.IsLoading () ? 1 : 0;
			if (keep == 1)
				Assets[0].callback = null;
			Assets.RemoveRange (keep, Assets.Count - keep);
		}
	}
}
