/*
 * Bridges the game to a native Android library for init, payment, music setting, exit and
 * more-games calls, each passing the current Unity activity as a raw pointer. Every static entry
 * point returns early off Android, with GetMusicEnabled reporting true there. Payment results come
 * back later as a message to this object's PayResult method, which raises onPayResultEvent for
 * listeners. Awake must have run before Pay, because Pay reads the game object name from the
 * stored instance.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
/// <summary>
/// Codes compared as strings against the result field of the payment reply.
/// </summary>
public class PayResultCode
{
	public const string SUCCESS 		= "0";
	public const string FAIL 			= "1";
	public const string USER_CANCEL  	= "2";
};
public class EasyAndroidKit : MonoBehaviour
{
	public delegate void OnPayResultEventHandler(string ok);
	/// <summary>
	/// Set in Awake; the last instance to wake wins.
	/// </summary>
	private static EasyAndroidKit _instance = null;
	public static event OnPayResultEventHandler onPayResultEvent;
	#region
	//初始化
	[DllImport("sfunityoffline")]
	private static extern void onInit(IntPtr context);

	//退出
	[DllImport("sfunityoffline")]
	private static extern void onExit(IntPtr context);
	
	[DllImport("sfunityoffline")]
	private static extern void onExitWithUI(IntPtr context);

	[DllImport("sfunityoffline")]
	private static extern void pay(IntPtr context, string id, string gameObject, string runtimeScriptMethod);

	[DllImport("sfunityoffline")]
	private static extern int isPaid(IntPtr context, string id);

	[DllImport("sfunityoffline")]
	private static extern void viewMoreGames(IntPtr context);

	[DllImport("sfunityoffline")]
	private static extern int isMusicEnabled(IntPtr context);
	
	[DllImport("sfunityoffline")]
    private static extern void onPause(IntPtr context);
	
    [DllImport("sfunityoffline")]
    private static extern void onResume(IntPtr context);
	
    [DllImport("sfunityoffline")]
    private static extern void setPaid(IntPtr context, string id);
	#endregion
	
	void Awake()
	{
		_instance = this;
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		// Both Java handles are disposed by the using blocks, and the activity is fetched anew
		// from UnityPlayer.currentActivity on every call.
		using(AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				onInit(androidJavaObject.GetRawObject());
			}
		}
	}
	public static void Pay(string pay_id)
	{
		if (Application.platform != RuntimePlatform.Android)
		{ return; }
		using(AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// The native side is given this object's name and the method name PayResult, so
				// the reply arrives as a Unity message; renaming either the object or the method
				// breaks the callback.
				pay(androidJavaObject.GetRawObject(), pay_id, _instance.gameObject.name, "PayResult");
				DebugManager.Instance().Log("call Pay function");
			}
		}
	}
	
	private void PayResult(string result)
	{
		DebugManager.Instance().Log("PayResult:"+result);
		
		if (onPayResultEvent != null)
		{
			onPayResultEvent(result);
		}
	}
	
	public static bool GetMusicEnabled()
	{
		if (Application.platform != RuntimePlatform.Android)
		{ return true; }
		using(AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				int enabled = isMusicEnabled(androidJavaObject.GetRawObject());
				// The native result is read as a flag: 1 means enabled, any other value means
				// disabled.
				return enabled == 1;
			}
		}
	}
	
	public static void DoExit()
	{
		if (Application.platform != RuntimePlatform.Android)
		{ 
			return; 
		}
		using(AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				onExitWithUI(androidJavaObject.GetRawObject());
			}
		}
	}
	
	public static void DoViewMoreGames()
	{
		if (Application.platform != RuntimePlatform.Android)
		{ return; }
		using(AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				viewMoreGames(androidJavaObject.GetRawObject());
			}
		}
	}
}
