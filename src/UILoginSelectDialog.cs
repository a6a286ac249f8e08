/*
 * Drives the login screen. Awake binds ten named child buttons, and each handler only forwards to
 * a logic or manager singleton, so the screen keeps no state of its own. The one thing it works
 * out is whether the novice button is shown, which RefreshUI reads from RoleDataManager. OnEnable
 * runs it each time the screen is reactivated, and because it is public, other code can also call
 * it while the screen stays open.
 */
using UnityEngine;

/// <summary>
/// The login screen: the start button and the buttons of the screens opened from it.
/// </summary>
public class UILoginSelectDialog : MonoBehaviour {
    UIButton _BtnStart;
    UIButton _BtnVIP;
    UIButton _BtnActivity;
    UIButton _BtnNovice;
    UIButton _BtnPet;
    UIButton _BtnMall;
    UIButton _BtnWheel;
    UIButton _BtnAchievement;
    UIButton _BtnSetting;
    UIButton _BtnMoreGame;

    /// <summary>
    /// Each child must exist directly under this transform with exactly that name and carry a
    /// UIButton. Otherwise FindChild gives null and the GetComponent call throws, leaving the later
    /// buttons unbound.
    /// </summary>
    void Awake () {
        Transform t = this.transform.FindChild("BtnStart");
        _BtnStart = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnStart.onClick, onBtnStartClick);
        t = this.transform.FindChild("BtnVIP");
        _BtnVIP = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnVIP.onClick, onBtnVIPClick);
        t = this.transform.FindChild("BtnActivity");
        _BtnActivity = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnActivity.onClick, onBtnActivityClick);
        t = this.transform.FindChild("BtnNovice");
        _BtnNovice = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnNovice.onClick, onBtnNoviceClick);
        t = this.transform.FindChild("BtnPet");
        _BtnPet = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnPet.onClick, onBtnPetClick);
        t = this.transform.FindChild("BtnMall");
        _BtnMall = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnMall.onClick, onBtnMallClick);
        t = this.transform.FindChild("BtnWheel");
        _BtnWheel = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnWheel.onClick, onBtnWheelClick);
        t = this.transform.FindChild("BtnAchievement");
        _BtnAchievement = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnAchievement.onClick, onBtnAchievementClick);
        t = this.transform.FindChild("BtnSetting");
        _BtnSetting = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnSetting.onClick, onBtnSettingClick);
        t = this.transform.FindChild("BtnMoreGame");
        _BtnMoreGame = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnMoreGame.onClick, onBtnMoreGameClick);
    }

    /// <summary>
    /// The screen is shown again without a call, so it refreshes itself.
    /// </summary>
    void OnEnable () {
        // Unity runs Awake before the first OnEnable, so _BtnNovice is already found when this
        // first runs.
        RefreshUI();
    }

    /// <summary>
    /// The novice pack is offered only until it is owned.
    /// </summary>
    public void RefreshUI()
    {
        // When HasNoviceGift is true the button's object is deactivated, so onBtnNoviceClick
        // cannot fire; when it is false the button is shown again.
        _BtnNovice.gameObject.SetActive(!RoleDataManager.Instance().HasNoviceGift());
    }

    private void onBtnStartClick()
    {
        LoginLogic.Instance().Login();
    }

    private void onBtnVIPClick()
    {
        LoginLogic.Instance().ShowVIPDialog();
    }

    private void onBtnActivityClick()
    {
        LoginLogic.Instance().ShowActivityDialog();
    }

    private void onBtnNoviceClick()
    {
        LoginLogic.Instance().ShowNoviceDialog();
    }

    private void onBtnPetClick()
    {
        PetLogic.Instance().onShowPetDialogClick();
    }

    private void onBtnMallClick()
    {
        MallLogic.Instance().ShowMallDialog();
    }

    private void onBtnWheelClick()
    {
        BenefitWheelLogic.Instance().ShowWheelDialog();
    }

    private void onBtnAchievementClick()
    {
        AchievementManager.Instance().ShowAchievementDialog();
    }

    private void onBtnSettingClick()
    {
        SystemSetManager.Instance().ShowSystemSetDialog();
    }

    private void onBtnMoreGameClick()
    {
        // Unlike the other handlers, this is a static call and needs no instance.
        IAPLogic.ViewMoreGames();
    }
}
