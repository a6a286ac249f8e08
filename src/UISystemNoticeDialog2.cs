/*
 * Notice dialog variant that also shows an item icon and a price. The image on its OK button comes
 * from SpecialOp.GetAlterFetch. Close and OK hide the dialog and then notify SystemNoticeManager,
 * as in UISystemNoticeDialog. A BuyMask child is shown only when SpecialOp.UseBuyMask returns
 * true, and clicking it acts as an OK click. Callers fill the text, icon and price through the
 * three setters.
 */
using UnityEngine;

public class UISystemNoticeDialog2 : MonoBehaviour {

    private UIButton _btnClose;
    private UIButton _btnOK;
    private UISprite _btnOKLabel;
    private UILabel _labelNotice;
    private UILabel _labelPrice;
    private UISprite _iconNotice;
    private GameObject _buyMask;
    
    void Awake(){
        Transform childTransform = transform.FindChild("BtnClose");
        _btnClose = childTransform.GetComponent<UIButton>();
        EventDelegate.Add(_btnClose.onClick, onBtnCloseClick);

        childTransform = transform.FindChild("BtnOK");
        _btnOK = childTransform.GetComponent<UIButton>();
        EventDelegate.Add(_btnOK.onClick, onBtnOKClick);

        childTransform = transform.FindChild("BtnOK/Label");
        // Read as a UISprite even though the child is named Label; RefreshUI guards against the
        // component being absent.
        _btnOKLabel= childTransform.GetComponent<UISprite>();
        
        childTransform = transform.FindChild("LabelNotice");
        _labelNotice = childTransform.GetComponent<UILabel>();
        
        childTransform = transform.FindChild("LabelPrice");
        _labelPrice = childTransform.GetComponent<UILabel>();

        childTransform = transform.FindChild("ItemIcon");
        _iconNotice = childTransform.GetComponent<UISprite>();

        childTransform = transform.FindChild("BuyMask");
        _buyMask = childTransform.gameObject;
        
        // The mask's visibility is decided once, in Awake. The handler is assigned with =, so it
        // replaces any earlier onClick on that listener.
        _buyMask.SetActive(SpecialOp.Instance().UseBuyMask());
        UIEventListener.Get(_buyMask).onClick = onBuyMaskClick;
        
        RefreshUI();
    }
    
    void onBtnCloseClick(){
        this.gameObject.SetActive(false);
        SystemNoticeManager.Instance().onNoticeDialogClose();
    }
    
    void onBtnOKClick(){
        this.gameObject.SetActive(false);
        SystemNoticeManager.Instance().onNoticeDialogOK();
    }

    /// <summary>
    /// The GameObject parameter only matches the UIEventListener delegate; it is ignored.
    /// </summary>
    void onBuyMaskClick(GameObject go){
        onBtnOKClick();
    }


    public void SetNoticeInfo(string info){
        _labelNotice.text = info;
    }

    public void SetNoticeIcon(string icon){
        _iconNotice.spriteName = icon;
    }

    public void SetNoticePrice(string price){
        _labelPrice.text = price;
    }

    /// <summary>
    /// Public so callers can re-apply the OK sprite after SpecialOp's answer changes; Awake calls
    /// it once.
    /// </summary>
    public void RefreshUI(){
        if (_btnOKLabel != null) {
            _btnOKLabel.spriteName = SpecialOp.Instance().GetAlterFetch();
        }
    }
}
