/*
 * Two jobs share the single instance. _FetchRemoteConfig downloads a CSV table, serializes its
 * rows into _sopsContainer and copies the row stored under Config.VERSION into the popup,
 * alternate-buy and buy-mask flags, which stay off until such a row arrives. PopupSome runs a
 * chain of purchase offers. It marks which offers the player already has, shows the rest one at a
 * time through SystemNoticeManager.ShowNotice2, and stops at the first accepted offer. When the
 * chain finishes, or when popups are off, it calls the caller's action.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DataSheet;

[System.Reflection.ObfuscationAttribute(Exclude=true)]
class SpecialOpConfig
{
    public string Version;
    public int    Popup;
    public int    AlterBuy;
    public int    BuyMask;
    public int    PopupIdleTime;

    public string key { get { return Version; } }
}

class PopupNotice
{
    /// <summary>
    /// Set when the player already owns this offer; _NextNotice skips entries that have it set.
    /// </summary>
    public bool   CouldPopup;
    public string Title;
    public string Icon;
    public int PriceIndex;
    public string OriPrice;

    public PopupNotice(string strTitle, string strIcon, int iPriceIndex, string strOriPrice)
    {
        Title = strTitle;
        Icon = strIcon;
        PriceIndex = iPriceIndex;
        OriPrice = strOriPrice;
    }
};

public class SpecialOp
{
    /// <summary>
    /// Indexes into _popupData and the values callers pass as offers. FLAG_NUM is both the array
    /// size and the upper bound, so -1 or 3 and above mean no offer.
    /// </summary>
    public const int FLAG_VIP = 2;
    public const int FLAG_ALL_ROLE = 0;
    public const int FLAG_ALL_PET = 1;
    const int FLAG_NUM = 3;

    /// <summary>
    /// Offers that PopupSingle shows alone.
    /// </summary>
    public class POPUP_TYPE
    {
        public const int ROLE = FLAG_ALL_ROLE;
        public const int ROLE_VIP = FLAG_VIP;
    }

#region 参数

    /// <summary>
    /// Copied from the fetched config row; they stay false and zero until a matching row arrives.
    /// </summary>
    bool   _sops_Popup;
    bool   _sops_AlterBuy;
    bool   _sops_BuyMask;
    int    _sops_PopupIdleTime;
#endregion

    Dictionary<string, SpecialOpConfig> _sopsContainer = new Dictionary<string, SpecialOpConfig>();

    public void FetchConfig()
    {
        string strURL = "http://config.example/runningsister/runningsister.conf";
        LogicHelper.Instance().StartCoroutine(_FetchRemoteConfig(strURL));
    }

    private IEnumerator _FetchRemoteConfig(string strURL)
	{
        // Start a download of the given URL
        WWW www = new WWW(strURL);
        
        // Wait for download to complete
        yield return www;

        // A parse exception is only logged. The lookup below still runs against any rows stored
        // before it, and a missing version row leaves the earlier flag values in place.
        if (String.IsNullOrEmpty(www.error))
        {   
            try 
            {            
                CSVFile CFG = new CSVFile();
                CFG.LoadFromBuffer(www.text);
                CFG.ParseHeader();        
                CFG.Serialize(_sopsContainer);
            } 
            catch (System.Exception ex) 
            {
                DebugManager.Instance().Log(ex.Message);            
            }

            SpecialOpConfig CONFIG;
            if (_sopsContainer.TryGetValue(Config.VERSION, out CONFIG))
            {
                // Only a value of exactly 1 turns a flag on.
                _sops_Popup = CONFIG.Popup == 1;
                _sops_AlterBuy = CONFIG.AlterBuy == 1;
                _sops_BuyMask = CONFIG.BuyMask == 1;
                _sops_PopupIdleTime = CONFIG.PopupIdleTime;

                DebugManager.Instance().Log("SpecialOP: Popup=" + CONFIG.Popup + " AlterBuy=" + CONFIG.AlterBuy + " BuyMask=" + CONFIG.BuyMask);                
            }
        }
        else        
            DebugManager.Instance().Log(www.error);
	}

    public bool CanPopup()
    {
        return _sops_Popup;
    }

    public bool UseAlterBuy()
    {
        return _sops_AlterBuy;
    }

    /// <summary>
    /// ShowNotice2 blanks the price when this is true; it reads the same flag as UseAlterBuy.
    /// </summary>
    public bool HidePrice()
    {
        return _sops_AlterBuy;
    }

    public bool UseBuyMask()
    {
        return _sops_BuyMask;
    }

    /// <summary>
    /// Button label: BUY when the alternate-buy flag is on, otherwise USE; GetAlterFetch picks
    /// FETCH the same way.
    /// </summary>
    public string GetAlterBuy()
    {
        if (UseAlterBuy())
            return GlobalStringData.Instance().BUY;        
        else
            return GlobalStringData.Instance().USE;
    }

    public string GetAlterFetch()
    {
        if (UseAlterBuy())
            return GlobalStringData.Instance().FETCH;
        else
            return GlobalStringData.Instance().USE;
    }

    public int GetPopupIdleTime()
    {
        return _sops_PopupIdleTime;
    }

#region 弹出提示

    PopupNotice[] _popupData;

    public delegate void FinalAction();
    FinalAction _action;

    /// <summary>
    /// Passes -1 for both extra offers, which _AddNoticeIfHaveItemLess ignores.
    /// </summary>
    public void PopupSingle(int main, FinalAction action, bool force = false)
    {
        PopupSome(main, -1, -1, action, force);
    }

    public void PopupSome(int main, int sub_1, int sub_2, FinalAction action, bool force = false)
    {
        // Stored first, so the path with popups off also runs the action through _Invoke.
        _action = action;

        if (!force && !CanPopup())
        {
            _Invoke();
            return;
        }
        
        // Offers are queued in the order main, sub_1, sub_2; a flag passed twice is queued twice.
        _Reset();
        _popupList.Clear();
        _AddNoticeIfHaveItemLess(main);
        _AddNoticeIfHaveItemLess(sub_1);
        _AddNoticeIfHaveItemLess(sub_2);

        _Next();
    }

    void _AddNoticeIfHaveItemLess(int flag)
    {
        if (flag < 0 || flag >= FLAG_NUM)
            return;

        _popupList.Add(_popupData[flag]);
    }

    List<PopupNotice> _popupList = new List<PopupNotice>(4);
    int _curPopup = -1;

    void _Next()
    {
        
        _curPopup = -1;
        _NextNotice();
    }

    void _PopupCurrent()    
    {
        PopupNotice notice = _popupList[_curPopup];        
        SystemNoticeManager.Instance().ShowNotice2(notice.Title,  notice.Icon, _OnPopupNoticeOK, notice.OriPrice);        
    }

    /// <summary>
    /// Accepting buys the offer at its mall price index and ends the chain; declining moves on to
    /// the next unowned offer. Example: main ROLE and sub_1 VIP for a player who is already VIP
    /// shows the role offer, and declining it skips VIP and runs the action.
    /// </summary>
    void _OnPopupNoticeOK(bool bOK)
    {        
        if (bOK)
        {
            MallLogic.Instance().OnMallItemBuyClick(_popupList[_curPopup].PriceIndex);
            _Invoke();
        }
        else
        {
            _NextNotice();
        }
    }

    /// <summary>
    /// The notice data is built only once, from the global strings and values. The CouldPopup flags
    /// are refreshed on every call from what the player owns now.
    /// </summary>
    void _Reset()
    {
        if (_popupData == null)
        {
            GlobalStringData GS = GlobalStringData.Instance();
            GlobalValueData GV = GlobalValueData.Instance();             
            _popupData = new PopupNotice[FLAG_NUM];
            _popupData[FLAG_VIP] = new PopupNotice(GS.POPUP_VIP_TITLE, GS.POPUP_VIP_ICON, GV.MALL_PRICE_INDEX_VIP, GS.POPUP_VIP_PRICE);
            _popupData[FLAG_ALL_ROLE] = new PopupNotice(GS.POPUP_ALL_ROLE_TITLE, GS.POPUP_ALL_ROLE_ICON, GV.MALL_PRICE_INDEX_ALL_ROLE, GS.POPUP_ALL_ROLE_PRICE);
            _popupData[FLAG_ALL_PET] = new PopupNotice(GS.POPUP_ALL_PET_TITLE, GS.POPUP_ALL_PET_ICON, GV.MALL_PRICE_INDEX_ALL_PET, GS.POPUP_ALL_PET_PRICE);
        }

        RoleDataManager TABLE = RoleDataManager.Instance();
        _popupData[FLAG_VIP].CouldPopup = TABLE.IsVIP();
        _popupData[FLAG_ALL_ROLE].CouldPopup = TABLE.IsUnlockAllRole();
        _popupData[FLAG_ALL_PET].CouldPopup = TABLE.IsUnlockAllPet();
    }

    /// <summary>
    /// Running past the end of the list finishes the chain and runs the stored action.
    /// </summary>
    void _NextNotice()
    {        
        ++_curPopup;
        while (_curPopup < _popupList.Count && _popupList[_curPopup].CouldPopup)
            ++_curPopup;

        if (_curPopup >= _popupList.Count)
        {
            _Invoke();
            return;
        }

        _PopupCurrent();
    }

    void _Invoke()
    {
        // Cleared before calling so a later _Invoke cannot run it twice, and an action that opens
        // another chain keeps that chain's action and list.
        FinalAction action = _action;
        _action = null;
        _popupList.Clear();
        _curPopup = -1;
        if (action != null)
        {
            action();
        }
    }

#endregion

    /// <summary>
    /// Created together with the class, so Instance never returns null.
    /// </summary>
    private static SpecialOp _instance = new SpecialOp();
    public static SpecialOp Instance()
    { 
        return _instance;
    }
}
