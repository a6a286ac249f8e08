/*
 * Notice dialog with a message label and two pairs of OK/Close buttons; SetButtonCount chooses
 * which pair is visible. Both close buttons share one handler and both OK buttons share another.
 * Each handler hides the dialog first and then reports the choice to SystemNoticeManager, so the
 * manager runs with the dialog already inactive.
 */
using UnityEngine;

public class UISystemNoticeDialog : MonoBehaviour {

    private UIButton _BtnClose;
    private UIButton _BtnClose2;
    private UIButton _BtnOK;
    private UIButton _BtnOK2;
    private UILabel _LabelNotice;

    void Awake(){
        Transform childTransform = transform.FindChild("BtnClose");
        _BtnClose = childTransform.GetComponent<UIButton>();
        EventDelegate.Add(_BtnClose.onClick, onBtnCloseClick);

        childTransform = transform.FindChild("BtnClose2");
        _BtnClose2 = childTransform.GetComponent<UIButton>();
        EventDelegate.Add(_BtnClose2.onClick, onBtnCloseClick);

        childTransform = transform.FindChild("BtnOK");
        _BtnOK = childTransform.GetComponent<UIButton>();
        EventDelegate.Add(_BtnOK.onClick, onBtnOKClick);

        childTransform = transform.FindChild("BtnOK2");
        _BtnOK2 = childTransform.GetComponent<UIButton>();
        EventDelegate.Add(_BtnOK2.onClick, onBtnOKClick);

        childTransform = transform.FindChild("LabelNotice");
        _LabelNotice = childTransform.GetComponent<UILabel>();

    }

    void onBtnCloseClick(){
        this.gameObject.SetActive(false);
        SystemNoticeManager.Instance().onNoticeDialogClose();
    }
    
    void onBtnOKClick(){
        this.gameObject.SetActive(false);
        SystemNoticeManager.Instance().onNoticeDialogOK();
    }

    public void SetNoticeInfo(string info){
        _LabelNotice.text = info;
    }

    /// <summary>
    /// A value of 2 shows the BtnOK2/BtnClose2 pair. The default label falls into case 1, so 1 and
    /// every other value, including 0, show BtnOK/BtnClose.
    /// </summary>
    public void SetButtonCount(int buttons){
        switch (buttons) {
        case 2:
            _BtnOK.gameObject.SetActive(false);
            _BtnClose.gameObject.SetActive(false);
            _BtnOK2.gameObject.SetActive(true);
            _BtnClose2.gameObject.SetActive(true);
            break;
        default:
        case 1:
            _BtnOK.gameObject.SetActive(true);
            _BtnClose.gameObject.SetActive(true);
            _BtnOK2.gameObject.SetActive(false);
            _BtnClose2.gameObject.SetActive(false);
            break;

        }
    }
}
