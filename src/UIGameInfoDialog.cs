/*
 * Info dialog that fills its disclaimer label from GlobalStringData and hides itself when its
 * close button is pressed.
 */
using UnityEngine;

public class UIGameInfoDialog : MonoBehaviour {

    private UIButton _BtnClose;
    private UILabel _labelDisclaimer;

    void Awake(){
        Transform childTransform = transform.FindChild("BtnClose");
        _BtnClose = childTransform.GetComponent<UIButton>();
        EventDelegate.Add(_BtnClose.onClick, onBtnClose);

        childTransform = transform.FindChild("LabelDisclaimer");
        _labelDisclaimer = childTransform.GetComponent<UILabel>();
        // Runs only in Awake, so the label keeps the text read at that moment.
        SetDisclaimer();
    }

    void onBtnClose(){
        this.gameObject.SetActive(false);
    }
    
    void SetDisclaimer(){
        _labelDisclaimer.text = GlobalStringData.Instance().disclaimer;
    }
}
