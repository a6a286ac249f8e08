/*
 * Redeem dialog with a text input, a get button and a close button. Awake wires the buttons by
 * child name, InitInfo fills the input with a default string, the get button passes the current
 * input text to SystemSetManager.CDKeyGet, and close only deactivates the dialog.
 */
using UnityEngine;

public class UICDKeyDialog : MonoBehaviour {

    private UIButton _BtnClose;
    private UIButton _BtnGet;
    private UIInput _Input;

    void Awake(){
        Transform childTransform = transform.FindChild("BtnClose");
        _BtnClose = childTransform.GetComponent<UIButton>();
        EventDelegate.Add(_BtnClose.onClick, onBtnClose);

        childTransform = transform.FindChild("BtnGet");
        _BtnGet = childTransform.GetComponent<UIButton>();
        EventDelegate.Add(_BtnGet.onClick, onBtnGet);
        
        childTransform = transform.FindChild("Input");
        _Input = childTransform.GetComponent<UIInput>();
    }

    void onBtnClose(){
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Overwrites whatever the user typed, so call it each time the dialog is opened.
    /// </summary>
    public void InitInfo(){
        _Input.value = GlobalStringData.Instance().cdKeyDefault;
    }

    void onBtnGet(){
        SystemSetManager.Instance().CDKeyGet(_Input.value);
    }
}
