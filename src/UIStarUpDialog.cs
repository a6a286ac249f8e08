/*
 * Shows the star-up panel for the role that RoleDataManager marks current and passes its clicks to
 * PlayerSelectLogic. Nothing here refreshes on its own, so InitInfo has to be called again after
 * the role or its stars change. It works out the stars left and the next star, then uses ShowCost
 * to fill the amount and icon for one step and for all remaining steps. PlaytarUpFX is a separate
 * public call that replays the scale tween on SpriteFX.
 */
using UnityEngine;

/// <summary>
/// Star-up of the current role: the star now and next, the stars left, the cost of one star and
/// of all the stars left.
/// </summary>
public class UIStarUpDialog : MonoBehaviour {
    UIButton _BtnStarUp;
    UIButton _BtnStarMax;
    UIButton _BtnClose;
    UILabel _LabelStarNow;
    UILabel _LabelStarNext;
    UILabel _LabelStarLeft;
    UILabel _LabelCostUp;
    UISprite _SpriteCostUp;
    UILabel _LabelCostMax;
    UISprite _SpriteCostMax;
    TweenScale _TweenFX;

    void Awake () {
        Transform t = this.transform.FindChild("BtnStarUp");
        _BtnStarUp = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnStarUp.onClick, onBtnStarUpClick);
        t = this.transform.FindChild("BtnStarUp/LabelCost");
        _LabelCostUp = t.GetComponent<UILabel>();
        t = this.transform.FindChild("BtnStarUp/SpriteCost");
        _SpriteCostUp = t.GetComponent<UISprite>();
        t = this.transform.FindChild("BtnStarMax");
        _BtnStarMax = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnStarMax.onClick, onBtnStarMaxClick);
        t = this.transform.FindChild("BtnStarMax/LabelCost");
        _LabelCostMax = t.GetComponent<UILabel>();
        t = this.transform.FindChild("BtnStarMax/SpriteCost");
        _SpriteCostMax = t.GetComponent<UISprite>();
        t = this.transform.FindChild("BtnClose");
        _BtnClose = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnClose.onClick, onBtnCloseClick);
        t = this.transform.FindChild("SpriteStar/LabelStarNow");
        _LabelStarNow = t.GetComponent<UILabel>();
        t = this.transform.FindChild("SpriteStar/LabelStarNext");
        _LabelStarNext = t.GetComponent<UILabel>();
        t = this.transform.FindChild("SpriteStar/LabelStarLeft");
        _LabelStarLeft = t.GetComponent<UILabel>();
        t = this.transform.FindChild("SpriteFX");
        _TweenFX = t.GetComponent<TweenScale>();
    }

    /// <summary>
    /// With no star left both buttons go.
    /// </summary>
    public void InitInfo()
    {
        RoleInstData role = RoleDataManager.Instance().GetCurRoleInst();
        // GetNoticeCount serves here as the number of stars still to gain, the same count the
        // select screen puts on its badge.
        int left = role.GetNoticeCount();
        _LabelStarNow.text = role.StarLevel.ToString();
        // With star 3 and 2 stars left this shows 3 and 4. With none left, the next star equals
        // the current one.
        _LabelStarNext.text = (role.StarLevel + (left > 0 ? 1 : 0)).ToString();
        _LabelStarLeft.text = left.ToString();
        _BtnStarUp.gameObject.SetActive(left > 0);
        _BtnStarMax.gameObject.SetActive(left > 0);
        if (left > 0)
        {
            // Both costs are read at the current StarLevel, with kind 1 for one step and kind 3
            // for all steps. When left is 0 the cost widgets are not touched, because their
            // buttons are hidden.
            ShowCost(RoleLevelUpData.Instance().GetRoleUpTemp(role.Job, role.StarLevel, 1), _LabelCostUp, _SpriteCostUp);
            ShowCost(RoleLevelUpData.Instance().GetRoleUpTemp(role.Job, role.StarLevel, 3), _LabelCostMax, _SpriteCostMax);
        }
    }

    void ShowCost(RoleLevelUp levelUp, UILabel label, UISprite icon)
    {
        // A null template hides this slot's amount and icon while the button stays, so one cost
        // can be missing without hiding the other.
        label.gameObject.SetActive(levelUp != null);
        icon.gameObject.SetActive(levelUp != null);
        if (levelUp != null)
        {
            label.text = levelUp.ConsumeValue1.ToString();
            icon.spriteName = RoleLevelUp.GetConsumeIcon(levelUp.ConsumeType1, levelUp.ConsumeID1);
        }
    }

    public void PlaytarUpFX()
    {
        // The FX object is activated first in case it was left inactive. Resetting before
        // PlayForward restarts the tween from its beginning on every call.
        _TweenFX.gameObject.SetActive(true);
        _TweenFX.ResetToBeginning();
        _TweenFX.PlayForward();
    }

    private void onBtnStarUpClick()
    {
        PlayerSelectLogic.Instance().PlayerStarLevelUp();
    }

    private void onBtnStarMaxClick()
    {
        PlayerSelectLogic.Instance().PlayerStarLevelUpMax();
    }

    private void onBtnCloseClick()
    {
        // Closing also calls ChangeCurDialogPetMode(true) on PetLogic, which the other close
        // handlers do not.
        this.gameObject.SetActive(false);
        PetLogic.Instance().ChangeCurDialogPetMode(true);
    }
}
