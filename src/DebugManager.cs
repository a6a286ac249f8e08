/*
 * A scene singleton that forwards log text to an on-screen debug dialog and to an optional text
 * list. The dialog is loaded from an asset bundle the first time it is shown, and once loaded the
 * Menu key toggles it.
 */
using UnityEngine;

public class DebugManager : MonoBehaviour
{
	string DIALOG_ASSETBUNDLE = "media/UI/DebugDialog.dat";
	
	private static DebugManager s_instance;
	public bool IsDebug = false;
	private UIDebugDialog debugDialog;
	private UITextList logScript;

	public static DebugManager Instance()
	{
		return s_instance;
	}
	
	private void Awake()
	{
		// Instance() returns whichever object ran Awake last, and null before any has.
		s_instance = this;
		GameObject logObject = GameObject.Find("Log2");
		if (logObject != null && logObject.activeSelf)
			logScript = logObject.GetComponent<UITextList>();
	}
	
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Menu) && debugDialog != null)
			debugDialog.gameObject.SetActive(!debugDialog.gameObject.activeSelf);
	}
	
	public void ShowDebugDialog()
	{
		if (!debugDialog)
		{
			InitDebugDialog();
		}
		IsDebug = true;
		// When the bundle is missing the dialog stays null, yet IsDebug is still set, so each
		// later call retries the load.
		if (!debugDialog)
			return;
		debugDialog.AddText("初次显示log");
		debugDialog.gameObject.SetActive(true);
	}
	
	private void InitDebugDialog()
	{
		AssetBundle bundle = VFS.AssetBundleManager.Instance().GetAssetBundle(DIALOG_ASSETBUNDLE);
		if (bundle != null)
		{
			GameObject dlgObject = GUIManager.Instance().AddDialogToUI(bundle, false);
			debugDialog = dlgObject.AddComponent<UIDebugDialog>();
		}
	}
	
	public void Log(string str)
	{
		// Log drops the text silently when neither target exists.
		if (debugDialog != null)
			debugDialog.AddText(str);
		if (logScript != null)
			logScript.Add(str);
	}
	
	public void Log(float f)
	{
		Log(f.ToString());
	}
	
	public void Log(int value)
	{
		Log(value.ToString());
	}
}
