/*
 * Shows the role currently picked on the character-select screen and forwards its buttons to
 * PlayerSelectLogic and MallLogic. Awake caches the labels, sprites and the money tween by path
 * once. InitInfo then reads the current role from RoleDataManager, its template from RoleData and
 * its star cost from RoleLevelUpData, and ends with RefreshMoneyInfo and RefreshUI. Those two,
 * like PlayMoneyInfoAction, are public, so the logic can redraw the balances or lock marks alone
 * without rebuilding the whole panel. Nothing is kept between calls; each refresh reads the
 * managers again.
 */
using UnityEngine;

/// <summary>
/// Character select: the current role (name, introduction, power, star level, level, lock and the
/// cost to unlock or raise a star), both balances, and the buttons of the select screen.
/// </summary>
public class UIPlayerSelectDialog : MonoBehaviour {
    UIButton _BtnLeft;
    UIButton _BtnRight;
    UIButton _BtnStart;
    UIButton _BtnBack;
    UIButton _BtnLevelUp;
    UIButton _BtnUnlockAll;
    UILabel _LabelName;
    UILabel _LabelIntroduction;
    UILabel _LabelPower;
    UILabel _LabelStar;
    UILabel _LabelLevel;
    UISprite _SpriteLock;
    UISprite _SpriteVIP;
    UILabel _LabelCost;
    UISprite _SpriteCostIcon;
    UILabel _LabelCost2;
    UISprite _SpriteCostIcon2;
    UISprite _SpriteNotice;
    UILabel _LabelNotice;
    UILabel _LabelMoney;
    UILabel _LabelSmoney;
    TweenScale _TweenMoney;

    /// <summary>
    /// The cost and notice widgets are looked up under BtnLevelUp, so they move and hide with that
    /// button. Every path must exist, or FindChild gives null and Awake throws at that step.
    /// </summary>
    void Awake () {
        Transform t = this.transform.FindChild("BtnLeft");
        _BtnLeft = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnLeft.onClick, onBtnLeftClick);
        t = this.transform.FindChild("BtnRight");
        _BtnRight = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnRight.onClick, onBtnRightClick);
        t = this.transform.FindChild("BtnStart");
        _BtnStart = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnStart.onClick, onBtnStartClick);
        t = this.transform.FindChild("BtnBack");
        _BtnBack = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnBack.onClick, onBtnBackClick);
        t = this.transform.FindChild("BtnLevelUp");
        _BtnLevelUp = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnLevelUp.onClick, onBtnLevelUpClick);
        t = this.transform.FindChild("BtnLevelUp/LabelCost");
        _LabelCost = t.GetComponent<UILabel>();
        t = this.transform.FindChild("BtnLevelUp/SpriteCostIcon");
        _SpriteCostIcon = t.GetComponent<UISprite>();
        t = this.transform.FindChild("BtnLevelUp/LabelCost2");
        _LabelCost2 = t.GetComponent<UILabel>();
        t = this.transform.FindChild("BtnLevelUp/SpriteCostIcon2");
        _SpriteCostIcon2 = t.GetComponent<UISprite>();
        t = this.transform.FindChild("BtnLevelUp/SpriteNotice");
        _SpriteNotice = t.GetComponent<UISprite>();
        t = this.transform.FindChild("BtnLevelUp/SpriteNotice/LabelNotice");
        _LabelNotice = t.GetComponent<UILabel>();
        t = this.transform.FindChild("BtnUnlockAll");
        _BtnUnlockAll = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnUnlockAll.onClick, onBtnUnlockAllClick);
        t = this.transform.FindChild("SpriteRoleInfo/LabelName");
        _LabelName = t.GetComponent<UILabel>();
        t = this.transform.FindChild("SpriteRoleInfo/LabelIntroduction");
        _LabelIntroduction = t.GetComponent<UILabel>();
        t = this.transform.FindChild("SpriteRoleInfo/LabelPower");
        _LabelPower = t.GetComponent<UILabel>();
        t = this.transform.FindChild("SpriteRoleInfo/LabelStar");
        _LabelStar = t.GetComponent<UILabel>();
        t = this.transform.FindChild("SpriteRoleInfo/LabelLevel");
        _LabelLevel = t.GetComponent<UILabel>();
        t = this.transform.FindChild("SpriteRoleInfo/SpriteLock");
        _SpriteLock = t.GetComponent<UISprite>();
        t = this.transform.FindChild("SpriteRoleInfo/SpriteVIP");
        _SpriteVIP = t.GetComponent<UISprite>();
        t = this.transform.FindChild("SpriteMoneyInfo");
        _TweenMoney = t.GetComponent<TweenScale>();
        t = this.transform.FindChild("SpriteMoneyInfo/LabelMoney");
        _LabelMoney = t.GetComponent<UILabel>();
        t = this.transform.FindChild("SpriteMoneyInfo/BtnAddMoney");
        // The add buttons of both balances get the same handler, so either one opens the mall with
        // the same argument.
        EventDelegate.Add(t.GetComponent<UIButton>().onClick, onBtnAddMoneyClick);
        t = this.transform.FindChild("SpriteSmoneyInfo/LabelSmoney");
        _LabelSmoney = t.GetComponent<UILabel>();
        t = this.transform.FindChild("SpriteSmoneyInfo/BtnAddSmoney");
        EventDelegate.Add(t.GetComponent<UIButton>().onClick, onBtnAddMoneyClick);
    }

    /// <summary>
    /// A locked role shows its first star's template and the unlock cost, with the second currency
    /// that unlocking falls back to; an unlocked one the cost of its next star, hidden at the top star.
    /// </summary>
    public void InitInfo()
    {
        RoleInstData role = RoleDataManager.Instance().GetCurRoleInst();
        // Mathf.Max keeps the star index at least 1. A role with StarLevel 0 reads the template of
        // star 1, while the star label below still shows its own StarLevel, here 0.
        RoleTemplate temp = RoleData.Instance().GetRoleTemp(role.Job, Mathf.Max(1, role.StarLevel));
        _LabelName.text = temp.Name;
        _LabelIntroduction.text = temp.Introduction;
        _LabelPower.text = temp.PowerDescription;
        _LabelStar.text = role.StarLevel.ToString();
        _LabelLevel.text = role.Level.ToString();

        // The cost is looked up at the role's current StarLevel with kind 1. A null result hides
        // label and icon together, and their text is then left unchanged rather than cleared.
        RoleLevelUp levelUp = RoleLevelUpData.Instance().GetRoleUpTemp(role.Job, role.StarLevel, 1);
        _LabelCost.gameObject.SetActive(levelUp != null);
        _SpriteCostIcon.gameObject.SetActive(levelUp != null);
        if (levelUp != null)
        {
            _LabelCost.text = levelUp.ConsumeValue1.ToString();
            _SpriteCostIcon.spriteName = RoleLevelUp.GetConsumeIcon(levelUp.ConsumeType1, levelUp.ConsumeID1);
        }
        // The null check comes first, so ConsumeType2 is never read from a missing template. An
        // unlocked role never shows the second cost, even with a ConsumeType2 of 2; a locked one
        // shows it only when ConsumeType2 is above 0.
        bool second = role.IsLock() && levelUp != null && levelUp.ConsumeType2 > 0;
        _LabelCost2.gameObject.SetActive(second);
        _SpriteCostIcon2.gameObject.SetActive(second);
        if (second)
        {
            _LabelCost2.text = levelUp.ConsumeValue2.ToString();
            _SpriteCostIcon2.spriteName = RoleLevelUp.GetConsumeIcon(levelUp.ConsumeType2, levelUp.ConsumeID2);
        }

        int notice = role.GetNoticeCount();
        // The badge is hidden for a locked role even when the count is above 0. The count text is
        // written in every case, so it is current once the badge shows.
        _SpriteNotice.gameObject.SetActive(!role.IsLock() && notice > 0);
        _LabelNotice.text = notice.ToString();

        // The balances and lock marks come last. The same two calls can also be made on their own
        // when only money or ownership has changed.
        RefreshMoneyInfo();
        RefreshUI();
    }

    /// <summary>
    /// The lock marks of the current role and the unlock-all offer, shown until all roles are owned.
    /// </summary>
    public void RefreshUI()
    {
        RoleInstData role = RoleDataManager.Instance().GetCurRoleInst();
        _SpriteLock.gameObject.SetActive(role.IsLock());
        // The VIP mark needs the role to be both locked and VIP-only, so it disappears as soon as
        // the role is unlocked.
        _SpriteVIP.gameObject.SetActive(role.IsLock() && role.IsVIPOnly());
        // The button is shown until RoleDataManager reports every role unlocked.
        _BtnUnlockAll.gameObject.SetActive(!RoleDataManager.Instance().IsUnlockAllRole());
    }

    public void RefreshMoneyInfo()
    {
        _LabelMoney.text = RoleDataManager.Instance().GetMoney().ToString();
        _LabelSmoney.text = RoleDataManager.Instance().GetSmoney().ToString();
    }

    public void PlayMoneyInfoAction()
    {
        // Resetting first makes each call replay the whole scale tween from its start, even if an
        // earlier one is still running.
        _TweenMoney.ResetToBeginning();
        _TweenMoney.PlayForward();
    }

    private void onBtnLeftClick()
    {
        // The left button passes false and the right button passes true. Which way each one moves
        // is decided in PlayerSelectLogic.
        PlayerSelectLogic.Instance().PlayerSelectChange(false);
    }

    private void onBtnRightClick()
    {
        PlayerSelectLogic.Instance().PlayerSelectChange(true);
    }

    private void onBtnStartClick()
    {
        PlayerSelectLogic.Instance().StartGame();
    }

    private void onBtnBackClick()
    {
        PlayerSelectLogic.Instance().BackToLogin();
    }

    private void onBtnLevelUpClick()
    {
        PlayerSelectLogic.Instance().ShowPlayerStarLevelUpOrBuy();
    }

    private void onBtnUnlockAllClick()
    {
        PlayerSelectLogic.Instance().OnUnLockAllRoleClick();
    }

    private void onBtnAddMoneyClick()
    {
        // Both add-money buttons open the mall with argument 1.
        MallLogic.Instance().ShowMallDialog(1);
    }
}
