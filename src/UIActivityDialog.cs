/*
 * Wires the activities screen's two buttons in Awake. The gift-code button hands off to
 * SystemSetManager. Close only deactivates this GameObject, so reactivating it shows the screen
 * again with the same bindings.
 */
using UnityEngine;

/// <summary>
/// Activities screen: the gift-code entry and close.
/// </summary>
public class UIActivityDialog : MonoBehaviour {
    UIButton _BtnCDKey;
    UIButton _BtnClose;

    void Awake () {
        Transform t = this.transform.FindChild("BtnCDKey");
        _BtnCDKey = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnCDKey.onClick, onBtnCDKeyClick);
        t = this.transform.FindChild("BtnClose");
        _BtnClose = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnClose.onClick, onBtnCloseClick);
    }

    private void onBtnCDKeyClick()
    {
        SystemSetManager.Instance().ShowCDKeyDialog();
    }

    private void onBtnCloseClick()
    {
        this.gameObject.SetActive(false);
    }
}
