/*
 * Drives the pet screen. Awake finds every widget by path and wires the buttons; each button
 * forwards to PetLogic, and the food and milk top-ups also open the mall. InitInfo takes a
 * PetInstData and chooses one of four layouts, for a pet that is not yet obtained, needs hatching,
 * is hatching, or is hatched, by switching buttons, panels, labels and bars on or off. The pet is
 * kept in _curPet for the partial updates UpdatePetExp and UpdatePetCallStatus. While hatching,
 * Update refreshes the countdown once a second and tells PetLogic when hatching has ended; closing
 * clears _curPet before notifying PetLogic.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPetDialog : MonoBehaviour
{
    private UIButton _BtnLeft;
    private UIButton _BtnRight;

    private UIButton _BtnClose;

    private UIButton _BtnAddMilk;
    private UIButton _BtnAddFood;
    private UILabel _LabelMilk;
    private UILabel _LabelFood;

    private UISprite _SpriteEgg;

    /// <summary>
    /// Indicator sprites under PanelSelect, filled from children named Sprite0, Sprite1 and so on;
    /// InitSelectInfo marks one as current.
    /// </summary>
    private List<UISprite> _ListSpriteSelect;

    private UIButton _BtnCall;
    private UIButton _BtnHide;

    private UIButton _BtnFeed;
    private UISprite _SpriteFeedIcon;

    private UIButton _BtnGet;
    private UILabel _LabelCost;
    private UISprite _SpriteCostIcon;
    private UISprite _BtnGetLabel;

    private UIButton _BtnHatch;
    private UIButton _BtnHatchFast;
    private UILabel _LabelHatchCost;

    private UILabel _LabelHatchTime;
    private UISprite _SpriteExpIcon;
    private UISlider _ProgressExp;

    private UILabel _LabelName;
    private UILabel _LabelLevel;
    private UIPanel _PanelCommon;
    private UILabel _LabelCommonDes1;
    private UILabel _LabelCommonDes2;
    private UIPanel _PanelNohatch;
    private UILabel _LabelNohatchDes1;
    private UILabel _LabelNohatchDes2;

    private UISlider _ProgressHatch;
    private UILabel _LabelAchievement;

    /// <summary>
    /// Set by InitInfo and cleared on close; UpdatePetExp and UpdatePetCallStatus do nothing while
    /// it is null.
    /// </summary>
    private PetInstData _curPet;

    /// <summary>
    /// _hatchFlag is turned on only by InitInfo's hatching branch; _timeHelpValue accumulates frame
    /// time for Update's one-second tick.
    /// </summary>
    private bool _hatchFlag;
    private float _timeHelpValue;

    void Awake()
    {
        Transform trans = null;

        trans = this.transform.FindChild("SpriteBG/BtnLeft");
        _BtnLeft = trans.GetComponent<UIButton>();
        EventDelegate.Add(_BtnLeft.onClick, onBtnLeftClick);
        trans = this.transform.FindChild("SpriteBG/BtnRight");
        _BtnRight = trans.GetComponent<UIButton>();
        EventDelegate.Add(_BtnRight.onClick, onBtnRightClick);

        trans = this.transform.FindChild("BtnClose");
        _BtnClose = trans.GetComponent<UIButton>();
        EventDelegate.Add(_BtnClose.onClick, onBtnCloseClick);

        trans = this.transform.FindChild("SpriteInfo/BtnCall");
        _BtnCall = trans.GetComponent<UIButton>();
        EventDelegate.Add(_BtnCall.onClick, onBtnCallClick);
        trans = this.transform.FindChild("SpriteInfo/BtnHide");
        _BtnHide = trans.GetComponent<UIButton>();
        EventDelegate.Add(_BtnHide.onClick, onBtnHideClick);

        trans = this.transform.FindChild("PanelOtherItems/Sprite0/Label");
        _LabelMilk = trans.GetComponent<UILabel>();
        trans = this.transform.FindChild("PanelOtherItems/Sprite0/BtnAdd");
        _BtnAddMilk = trans.GetComponent<UIButton>();
        EventDelegate.Add(_BtnAddMilk.onClick, onBtnAddMilkClick);
        trans = this.transform.FindChild("PanelOtherItems/Sprite1/Label");
        _LabelFood = trans.GetComponent<UILabel>();
        trans = this.transform.FindChild("PanelOtherItems/Sprite1/BtnAdd");
        _BtnAddFood = trans.GetComponent<UIButton>();
        EventDelegate.Add(_BtnAddFood.onClick, onBtnAddFoodClick);

        trans = this.transform.FindChild("SpriteInfo/BtnFeed");
        _BtnFeed = trans.GetComponent<UIButton>();
        EventDelegate.Add(_BtnFeed.onClick, onBtnFeedClick);
        trans = this.transform.FindChild("SpriteInfo/BtnFeed/SpriteIcon");
        _SpriteFeedIcon = trans.GetComponent<UISprite>();
        trans = this.transform.FindChild("SpriteInfo/BtnGet");
        _BtnGet = trans.GetComponent<UIButton>();
        EventDelegate.Add(_BtnGet.onClick, onBtnGetClick);
        trans = this.transform.FindChild("SpriteInfo/BtnGet/LabelCost");
        _LabelCost = trans.GetComponent<UILabel>();
        trans = this.transform.FindChild("SpriteInfo/BtnGet/SpriteCost");
        _SpriteCostIcon = trans.GetComponent<UISprite>();
        trans = this.transform.FindChild("SpriteInfo/BtnGet/Sprite");
        _BtnGetLabel = trans.GetComponent<UISprite>();
        // The Get button's caption sprite is set once here from SpecialOp, not for each pet.
        _BtnGetLabel.spriteName = SpecialOp.Instance().GetAlterBuy();

        trans = this.transform.FindChild("SpriteInfo/BtnHatch");
        _BtnHatch = trans.GetComponent<UIButton>();
        EventDelegate.Add(_BtnHatch.onClick, onBtnHatchClick);
        trans = this.transform.FindChild("SpriteInfo/BtnHatchFast");
        _BtnHatchFast = trans.GetComponent<UIButton>();
        EventDelegate.Add(_BtnHatchFast.onClick, onBtnHatchFastClick);
        trans = this.transform.FindChild("SpriteInfo/BtnHatchFast/LabelCost");
        _LabelHatchCost = trans.GetComponent<UILabel>();

        trans = this.transform.FindChild("SpriteInfo/SpriteEgg");
        _SpriteEgg = trans.GetComponent<UISprite>();
        trans = this.transform.FindChild("ProgressPetExp");
        _ProgressExp = trans.GetComponent<UISlider>();
        trans = this.transform.FindChild("SpriteIcon");
        _SpriteExpIcon = trans.GetComponent<UISprite>();

        trans = this.transform.FindChild("LabelHatchTime");
        _LabelHatchTime = trans.GetComponent<UILabel>();

        trans = this.transform.FindChild("SpriteInfo/SpritePetInfo/LabelName");
        _LabelName = trans.GetComponent<UILabel>();
        trans = this.transform.FindChild("SpriteInfo/SpritePetInfo/LabelLevel");
        _LabelLevel = trans.GetComponent<UILabel>();

        trans = this.transform.FindChild("SpriteInfo/SpritePetInfo/PanelCommon");
        _PanelCommon = trans.GetComponent<UIPanel>();

        trans = this.transform.FindChild("SpriteInfo/SpritePetInfo/PanelCommon/LabelDescribe1");
        _LabelCommonDes1 = trans.GetComponent<UILabel>();
        trans = this.transform.FindChild("SpriteInfo/SpritePetInfo/PanelCommon/LabelDescribe2");
        _LabelCommonDes2 = trans.GetComponent<UILabel>();

        trans = this.transform.FindChild("SpriteInfo/SpritePetInfo/PanelNohatch");
        _PanelNohatch = trans.GetComponent<UIPanel>();
        trans = this.transform.FindChild("SpriteInfo/SpritePetInfo/PanelNohatch/LabelDescribe1");
        _LabelNohatchDes1 = trans.GetComponent<UILabel>();
        trans = this.transform.FindChild("SpriteInfo/SpritePetInfo/PanelNohatch/LabelDescribe2");
        _LabelNohatchDes2 = trans.GetComponent<UILabel>();
        trans = this.transform.FindChild("SpriteInfo/SpritePetInfo/PanelNohatch/LabelProgress");
        _LabelAchievement = trans.GetComponent<UILabel>();
        trans = this.transform.FindChild("SpriteInfo/SpritePetInfo/PanelNohatch/ProgressHatch");
        _ProgressHatch = trans.GetComponent<UISlider>();

     
        _ListSpriteSelect = new List<UISprite>();
        trans = this.transform.FindChild("PanelSelect");
        // As with the mall tabs, the loop count comes from the child count but the lookup is by
        // name, so the children must be named Sprite0 upward without gaps.
        for (int i = 0; i < trans.childCount; i++)
        {
            Transform child = trans.FindChild("Sprite" + i);
            _ListSpriteSelect.Add(child.GetComponent<UISprite>());
        }
    }

    /// <summary>
    /// Returns the egg sprite's position as converted by GUIManager.GetGUIPos, for callers outside
    /// this dialog.
    /// </summary>
    public Vector3 GetPetEggPos()
    {
        return GUIManager.Instance().GetGUIPos(_SpriteEgg.transform);
    }

    /// <summary>
    /// The accumulator is reset to 0 rather than reduced by 1, so leftover time is dropped: frames
    /// adding up to 1.03 s trigger one refresh and lose 0.03 s. The countdown text comes from the
    /// pet, so this drift only delays the refresh.
    /// </summary>
    void Update()
    {
        if (_hatchFlag == true)
        {
            _timeHelpValue += Time.deltaTime;
            if (_timeHelpValue >= 1f)
            {
                _timeHelpValue = 0f;
                _LabelHatchTime.text = _curPet.GetCurLastTicksStr();
                // Once the pet is out of the hatching state, PetLogic is notified. _hatchFlag is
                // not cleared here; only InitInfo resets it.
                if (!_curPet.InHatch())
                {
                    PetLogic.Instance().NoticeHatched();
                }
            }
        }
    }

    /// <summary>
    /// Gives the sprite at index the name select_cur and every other sprite select_other; an index
    /// that matches no entry leaves them all as select_other.
    /// </summary>
    private void InitSelectInfo(int index)
    {
        for (int i = 0; i < _ListSpriteSelect.Count; i++)
        {
            UISprite sprite = _ListSpriteSelect[i];
            string tmpString;
            if (index == i)
            {
                tmpString = "select_cur";
            }
            else
            {
                tmpString = "select_other";
            }
            sprite.spriteName = tmpString;
        }
    }

    /// <summary>
    /// Clears _hatchFlag before branching, so only the hatching layout restarts the timer. The
    /// order of checks decides the layout: not obtained (GetStatus false), then IsNeedHatch, then
    /// InHatch, otherwise hatched.
    /// </summary>
    public void InitInfo(PetInstData pet)
    {
        _curPet = pet;
        int index = PetLogic.Instance().GetPetIndexByID(pet.PetTemplateID);

        InitSelectInfo(index);

        UpdatePetConsumeInfo();

        PetTemplate tmpTemplate = pet.GetTemplate();

        _LabelName.text = tmpTemplate.PetName;
        _LabelLevel.text = "Lv." + tmpTemplate.PetLevel;

        _hatchFlag = false;

        // Not-obtained layout: the Get button shows requirement 1 (icon from RequireType1 and
        // RequireID1, amount RequireCount1), and RequireID2 names an achievement whose progress
        // fills the hatch bar.
        if (!pet.GetStatus)
        {

            _SpriteEgg.gameObject.SetActive(true);
            _BtnCall.gameObject.SetActive(false);
            _BtnHide.gameObject.SetActive(false);
            _BtnFeed.gameObject.SetActive(false);
            _BtnHatch.gameObject.SetActive(false);
            _BtnHatchFast.gameObject.SetActive(false);
            _BtnGet.gameObject.SetActive(true);

            _SpriteCostIcon.spriteName = PetTemplate.GetIcon(tmpTemplate.RequireType1, tmpTemplate.RequireID1);
            _LabelCost.text = tmpTemplate.RequireCount1.ToString();

            _PanelCommon.gameObject.SetActive(false);
            _PanelNohatch.gameObject.SetActive(true);

            // Descriptions are formatted with the literal "0" as their argument in every layout.
            _LabelNohatchDes1.text = FormatString.Instance().Format(tmpTemplate.PetDisc1, "0");

            AchievementTemplate tmpAchievement = AchievementData.Instance().GetTemplate(tmpTemplate.RequireID2);
            if (tmpAchievement != null)
            {
                _LabelNohatchDes2.text = FormatString.Instance().Format(tmpAchievement.ConditionDisc,
                   "0");
                float tmpValue = AchievementManager.Instance().GetAchievementValue(tmpAchievement.ConditionType);
                // For example, an achievement value of 3 against a ConditionValue of 10 gives a
                // bar value of 0.3 and the label "3/10". When no achievement template is found,
                // these widgets keep whatever they showed before.
                _ProgressHatch.value = tmpValue / tmpAchievement.ConditionValue;
                _LabelAchievement.text = tmpValue + "/" + tmpAchievement.ConditionValue;
            }

            _LabelHatchTime.gameObject.SetActive(false);
            _SpriteExpIcon.gameObject.SetActive(false);
            _ProgressExp.gameObject.SetActive(false);
        }
        else
        {
            if (pet.IsNeedHatch())
            {
                _SpriteEgg.gameObject.SetActive(false);
                _BtnCall.gameObject.SetActive(false);
                _BtnHide.gameObject.SetActive(false);
                _BtnFeed.gameObject.SetActive(false);
                _BtnGet.gameObject.SetActive(false);
                _BtnHatchFast.gameObject.SetActive(false);
                _BtnHatch.gameObject.SetActive(true);
                _PanelCommon.gameObject.SetActive(true);
                _PanelNohatch.gameObject.SetActive(false);

                _LabelCommonDes1.text = FormatString.Instance().Format(tmpTemplate.PetDisc1, "0");
                _LabelCommonDes2.text = FormatString.Instance().Format(tmpTemplate.PetDisc2, "0");

                _LabelHatchTime.gameObject.SetActive(false);
                _SpriteExpIcon.gameObject.SetActive(false);
                _ProgressExp.gameObject.SetActive(false);
            }
            else if (pet.InHatch())
            {
                _hatchFlag = true;
                _SpriteEgg.gameObject.SetActive(false);
                _BtnCall.gameObject.SetActive(false);
                _BtnHide.gameObject.SetActive(false);
                _BtnFeed.gameObject.SetActive(false);
                _BtnGet.gameObject.SetActive(false);
                _BtnHatchFast.gameObject.SetActive(true);
                _BtnHatch.gameObject.SetActive(false);

                float lastSeconds = pet.GetCurLastSeconds();
                // Fast-hatch cost is the remaining seconds times SecondCostModulus, divided by 60
                // and rounded up: 90 s with modulus 2 gives 3, and 100 s gives 3.33, shown as 4.
                // It is computed only here; Update refreshes the time label, not the cost.
                _LabelHatchCost.text = System.Math.Ceiling(lastSeconds * GlobalValueData.Instance().SecondCostModulus / 60f).ToString();
                _PanelCommon.gameObject.SetActive(true);
                _PanelNohatch.gameObject.SetActive(false);

                _LabelCommonDes1.text = FormatString.Instance().Format(tmpTemplate.PetDisc1, "0");
                _LabelCommonDes2.text = FormatString.Instance().Format(tmpTemplate.PetDisc2, "0");

                _LabelHatchTime.gameObject.SetActive(true);
                _LabelHatchTime.text = pet.GetCurLastTicksStr();
                _SpriteExpIcon.gameObject.SetActive(false);
                _ProgressExp.gameObject.SetActive(false);

              
            }
            else
            {

                _SpriteEgg.gameObject.SetActive(false);
                _BtnCall.gameObject.SetActive(false);
                _BtnHide.gameObject.SetActive(false);
                _BtnGet.gameObject.SetActive(false);
                _BtnHatchFast.gameObject.SetActive(false);
                _BtnHatch.gameObject.SetActive(false);

                // Below max level, feeding is offered. The feed and exp icons both use requirement
                // 1's icon, and _LabelHatchTime is reused as the exp text that UpdatePetExp
                // writes.
                if (tmpTemplate.IsMaxLevel() == false)
                {
                    _BtnFeed.gameObject.SetActive(true);
                    _SpriteFeedIcon.spriteName = PetTemplate.GetIcon(tmpTemplate.RequireType1, tmpTemplate.RequireID1);
                    _SpriteExpIcon.gameObject.SetActive(true);
                    _ProgressExp.gameObject.SetActive(true);
                    _LabelHatchTime.gameObject.SetActive(true);
                    _SpriteExpIcon.spriteName = PetTemplate.GetIcon(tmpTemplate.RequireType1, tmpTemplate.RequireID1);
                    UpdatePetExp();
                }
                else
                {
                    _BtnFeed.gameObject.SetActive(false);
                    _SpriteExpIcon.gameObject.SetActive(false);
                    _LabelHatchTime.gameObject.SetActive(false);
                    _ProgressExp.gameObject.SetActive(false);
                }
                _PanelCommon.gameObject.SetActive(true);
                _PanelNohatch.gameObject.SetActive(false);

                _LabelCommonDes1.text = FormatString.Instance().Format(tmpTemplate.PetDisc1, "0");
                _LabelCommonDes2.text = FormatString.Instance().Format(tmpTemplate.PetDisc2, "0");

                // Call and Hide appear only for summonable pets; otherwise both stay hidden as set
                // above.
                if (tmpTemplate.IsSummonable())
                {
                    UpdatePetCallStatus();
                }
            }

        }
    }

    public void UpdatePetExp()
    {
        if (_curPet == null)
        {
            return;
        }

        PetTemplate template = _curPet.GetTemplate();

        // RequireCount1 also serves as the exp needed: Exp 30 with RequireCount1 120 gives a bar
        // value of 0.25 and the text "30/120".
        _ProgressExp.value = (float)_curPet.Exp / (float)template.RequireCount1;

        _LabelHatchTime.text = _curPet.Exp + "/" + template.RequireCount1;
    }

    public void UpdatePetCallStatus()
    {
        if (_curPet == null)
        {
            return;
        }

        // Exactly one of the two buttons is shown: Hide while this pet is called, Call otherwise.
        _BtnCall.gameObject.SetActive(!PetLogic.Instance().IsCalledPet(_curPet.PetTemplateID));
        _BtnHide.gameObject.SetActive(PetLogic.Instance().IsCalledPet(_curPet.PetTemplateID));
    }

    public void UpdatePetConsumeInfo()
    {
        // Reads the food and milk counts by fixed item constants and does not depend on _curPet,
        // so it can run at any time after Awake.
        _LabelFood.text = RoleDataManager.Instance().GetItemCount((int)EItemConst.item_food).ToString();
        _LabelMilk.text = RoleDataManager.Instance().GetItemCount((int)EItemConst.item_milk).ToString();
    }

    private void onBtnLeftClick()
    {
        // The left button passes true and the right button passes false to the same selection
        // call.
        PetLogic.Instance().ChangePetSelect(true);
    }

    private void onBtnRightClick()
    {
        PetLogic.Instance().ChangePetSelect(false);
    }

    private void onBtnCloseClick()
    {
        gameObject.SetActive(false);
        // _curPet is cleared before PetLogic is notified, so later UpdatePetExp and
        // UpdatePetCallStatus calls do nothing until InitInfo runs again.
        _curPet = null;

        PetLogic.Instance().onPetDialogClose();
    }

    private void onBtnAddMilkClick()
    {
        // The milk and food buttons do the same thing: switch the dialog pet mode off, then open
        // the mall with argument 2.
        PetLogic.Instance().ChangeCurDialogPetMode(false);
        MallLogic.Instance().ShowMallDialog(2);
    }

    private void onBtnAddFoodClick()
    {
        PetLogic.Instance().ChangeCurDialogPetMode(false);
        MallLogic.Instance().ShowMallDialog(2);
    }

    private void onBtnFeedClick()
    {
        PetLogic.Instance().FeedPet();
    }


    private void onBtnCallClick()
    {
        PetLogic.Instance().CallPet();
    }

    private void onBtnHideClick()
    {
        PetLogic.Instance().HidePet();
    }


    private void onBtnHatchClick()
    {
        PetLogic.Instance().HatchPet();
    }

    private void onBtnHatchFastClick()
    {
        PetLogic.Instance().HatchPetFast();
    }


    private void onBtnGetClick()
    {
        PetLogic.Instance().BuyPet();
    }

}
