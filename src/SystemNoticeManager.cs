/*
 * Holds the shared notice, purchase-confirm and system-info dialogs; each is loaded from its asset
 * bundle on first use and added to the UI. The instance registers itself in Awake, so Instance
 * returns null until this component has woken. ShowNotice and ShowNotice2 store the text and the
 * reply callback first. They then either update the loaded dialog or leave the stored values for
 * the load-finished handler to apply. Both share m_confirm, which onNoticeDialogOK and
 * onNoticeDialogClose call once with the answer.
 */
using UnityEngine;
using System.Collections.Generic;

public class SystemNoticeManager : MonoBehaviour
{
	const string BUY_CONFIRM_ASSET      = "media/UI/SystemNoticeDialog.dat";
	const string BUY_CONFIRM_ASSET_V2   = "media/UI/SystemNoticeDialog2.dat";
	const string SYSTEM_INFO_ASSET		= "media/UI/SystemInfoDialog.dat";

	public delegate void BuyConfirmFun(bool bYes);

	/// <summary>
	/// Button layouts of the notice dialog (UISystemNoticeDialog.SetButtonCount).
	/// </summary>
	public class SYSNOTICE_TYPE
	{
		public const int TIP = 1;
		public const int OKCANCEL = 2;
	}

	private static SystemNoticeManager s_noticeinstance;
	public static SystemNoticeManager Instance()
	{ return s_noticeinstance; }

	private UISystemInfoDialog       m_systemInfoDlg;
	private UISystemNoticeDialog    m_noticeDialog;
    private UISystemNoticeDialog2   m_noticeDialog2;

    /// <summary>
    /// Reply callback shared by both confirm dialogs; only the most recent ShowNotice or
    /// ShowNotice2 call is answered.
    /// </summary>
    BuyConfirmFun   m_confirm;   
    string          m_info = string.Empty;
    string          _price = string.Empty;
    string          _price_icon = string.Empty;

    int             _button_count = 1;

	void Awake()
	{
		s_noticeinstance = this;
	}
	
	public bool IsNoticeDialogOpen()
	{
		// True while either confirm dialog is visible.
		return (m_noticeDialog != null && m_noticeDialog.gameObject.activeSelf) ||
               (m_noticeDialog2 != null && m_noticeDialog2.gameObject.activeSelf);
	}
	
	public void ShowNotice(string info, BuyConfirmFun bcf = null, int button_count = 1)
	{
		// Kept in fields so that LoadAssetFinish01 can apply them when the first load completes.
		m_confirm = bcf;
        m_info = FormatString.Instance().Format(info, string.Empty);
        
        _button_count = button_count;
		
		if(m_noticeDialog == null)
		{
			//载入资源
			
			List<string> assetsList = new List<string>();		
			
			assetsList.Add( BUY_CONFIRM_ASSET );
			
			VFS.AssetLoadManager.Instance().LoadAssets( ref assetsList, LoadAssetFinish01);
		}
		else
		{
			m_noticeDialog.SetNoticeInfo(m_info);
            m_noticeDialog.SetButtonCount(_button_count);
            m_noticeDialog.gameObject.SetActive(true);
		}
	}
	
	/// <summary> Adds the notice dialog once its asset has loaded. </summary>
	private void LoadAssetFinish01(float progress)
	{
		if(progress>=1.0f)
		{
			AssetBundle bufferlocalasset = VFS.AssetBundleManager.Instance().GetAssetBundle(BUY_CONFIRM_ASSET);
			
			if(bufferlocalasset!=null)
			{
				GameObject clone =GUIManager.Instance().AddDialogToUI(bufferlocalasset, false);
				
				m_noticeDialog = clone.AddComponent<UISystemNoticeDialog>();

                m_noticeDialog.SetNoticeInfo(m_info);
                m_noticeDialog.SetButtonCount(_button_count);
			}
		}
	}
	
	private void LoadAssetFinish02(float progress)
	{
		if (progress >= 1.0f)
		{
			AssetBundle bufferlocalasset = VFS.AssetBundleManager.Instance().GetAssetBundle(SYSTEM_INFO_ASSET);
			if (bufferlocalasset != null)
			{
				GameObject clone = GUIManager.Instance().AddDialogToUI(bufferlocalasset, false);

				m_systemInfoDlg = clone.AddComponent<UISystemInfoDialog>();
				
				//坐标设置
				Vector3 pos = new Vector3(0, 320, 0);
				// Places the info dialog 320 units above its parent's origin.
				clone.transform.localPosition = pos;
			}
		}
	}

	/// <summary>
	/// Starts a load on every call; ShowSystemInfo drops messages until the dialog exists.
	/// </summary>
	public void ShowSystemInfoDialog()
	{
		List<string> assetsList = new List<string>();		

		assetsList.Add( SYSTEM_INFO_ASSET );
		
		VFS.AssetLoadManager.Instance().LoadAssets( ref assetsList, LoadAssetFinish02);
	}

	public void ShowSystemInfo(string info)
	{
		if (m_systemInfoDlg == null)
			return;

		m_systemInfoDlg.AddInfo(info);
	}

	public void onNoticeDialogClose()
	{
		if(m_confirm != null)
		{
            // Cleared before it runs, so a second click does nothing. It also means a callback
            // that opens the next notice keeps its new m_confirm, which SpecialOp's declined-offer
            // path relies on.
            BuyConfirmFun tmp = m_confirm;
            m_confirm = null;
            tmp(false);
		}
	}

	public void onNoticeDialogOK()
	{
		if(m_confirm!=null)
		{
            BuyConfirmFun tmp = m_confirm;
            m_confirm = null;
            tmp(true);
		}
	}

#region 确认 money
    public void ShowNotice2(string info, string icon, BuyConfirmFun bcf, string price = "")
    {
        m_confirm = bcf;
        m_info = FormatString.Instance().Format(info, string.Empty);
        _price_icon = icon;
        // With HidePrice on, the dialog gets an empty price string.
        if (SpecialOp.Instance().HidePrice())
            _price = string.Empty;
        else
            _price = price;
        if (m_noticeDialog2 == null)
        {
            //载入资源
            List<string> assetsList = new List<string>();
            assetsList.Add(BUY_CONFIRM_ASSET_V2);            
            VFS.AssetLoadManager.Instance().LoadAssets(ref assetsList, _OnNoticeV2Loaded);
        }
        else
        {
            _UpdateNoticeV2();
        }
    }

    /// <summary>
    /// Used both on reuse and after the first load, so the dialog shows the latest stored text,
    /// icon and price.
    /// </summary>
    void _UpdateNoticeV2()
    {
        if (m_noticeDialog2 == null)
            return;

        m_noticeDialog2.SetNoticeInfo(m_info);
        m_noticeDialog2.SetNoticeIcon(_price_icon);        
        m_noticeDialog2.SetNoticePrice(_price);
        m_noticeDialog2.gameObject.SetActive(true);
    }

    void _OnNoticeV2Loaded(float progress)
    {
        if (progress >= 1.0f)
        {
            AssetBundle bufferlocalasset = VFS.AssetBundleManager.Instance().GetAssetBundle(BUY_CONFIRM_ASSET_V2);

            if (bufferlocalasset != null)
            {
                GameObject clone = GUIManager.Instance().AddDialogToUI(bufferlocalasset, false);
                m_noticeDialog2 = clone.AddComponent<UISystemNoticeDialog2>();
                _UpdateNoticeV2();
            }
        }
    }

    
#endregion

}
