/*
 * Shows a VIP screen from role data: Awake finds the buttons and labels by child path and hooks
 * their clicks, InitInfo picks which button shows and fills its label, and RefreshUI reruns
 * InitInfo. Buy and gift clicks go to LoginLogic; close only hides the dialog.
 */
using UnityEngine;

/// <summary>
/// VIP screen: before VIP the buy button with its price, after it the daily VIP gift and how many
/// are left today.
/// </summary>
public class UIVIPDialog : MonoBehaviour {
    UIButton _BtnBuy;
    UILabel _LabelPrice;
    UIButton _BtnGet;
    UILabel _LabelGiftCount;
    UIButton _BtnClose;

    /// <summary>
    /// Child paths must match the prefab; a renamed child leaves t null and Awake fails.
    /// </summary>
    void Awake () {
        Transform t = this.transform.FindChild("BtnBuy");
        _BtnBuy = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnBuy.onClick, onBtnBuyClick);
        t = this.transform.FindChild("BtnBuy/LabelPrice");
        _LabelPrice = t.GetComponent<UILabel>();
        t = this.transform.FindChild("BtnGet");
        _BtnGet = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnGet.onClick, onBtnGetClick);
        t = this.transform.FindChild("BtnGet/LabelGiftCount");
        _LabelGiftCount = t.GetComponent<UILabel>();
        t = this.transform.FindChild("BtnClose");
        _BtnClose = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnClose.onClick, onBtnCloseClick);
    }

    public void InitInfo()
    {
        RoleDataManager roleData = RoleDataManager.Instance();
        bool isVIP = roleData.IsVIP();
        _BtnBuy.gameObject.SetActive(!isVIP);
        // A VIP with zero gifts left sees neither button: a count of 0 makes this false, and the
        // buy button is already hidden for a VIP.
        _BtnGet.gameObject.SetActive(isVIP && roleData.GetVIPGiftCount() > 0);
        if (isVIP)
        {
            _LabelGiftCount.text = roleData.GetVIPGiftCount().ToString();
        }
        else
        {
            // The price is read from the item template chosen by GlobalValueData's vipCate.
            _LabelPrice.text = ItemData.Instance().GetTemplate(GlobalValueData.Instance().vipCate).Price.ToString();
        }
    }

    /// <summary>
    /// After the purchase the screen switches to the VIP state.
    /// </summary>
    public void RefreshUI()
    {
        InitInfo();
    }

    private void onBtnBuyClick()
    {
        LoginLogic.Instance().BuyVIP();
    }

    private void onBtnGetClick()
    {
        LoginLogic.Instance().GetVIPGift();
    }

    private void onBtnCloseClick()
    {
        this.gameObject.SetActive(false);
    }
}
