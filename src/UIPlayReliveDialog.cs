/*
 * Offers a choice between reviving and ending the run. Awake caches child widgets by path, wires
 * three buttons and fills the cost label. InitInfo switches between the free and paid cost
 * display, shows the base score and updates the level-up badge. ShowNextGoal fills the next-goal
 * panel with either a goal pet or a loot award. Continue charges ReliveCost in Smoney unless the
 * relive is free, then revives; Close calls DoResult. The _isfree flag is only set by InitInfo, so
 * InitInfo must run before Continue is used.
 */
using UnityEngine;

public class UIPlayReliveDialog : MonoBehaviour {
    private UIButton _BtnLevelUp;
    private UISprite _SpriteNotice;
    private UILabel _LabelNotice;
    private UIButton _BtnContinue;
	private UISprite _SpriteNoCost;
    private UIPanel _PanelCost;
    private UILabel _LabelCost;
    private UIButton _BtnClose;
    private UILabel _LabelScore;
    private UILabel _LabelNextGoal;
    private UILabel _LabelDes;
    private UISprite _SpriteIcon;

    /// <summary>
    /// Decides whether Continue charges the player. It stays false until InitInfo sets it.
    /// </summary>
    private bool _isfree = false;

	void Awake () {

        Transform trans = transform.FindChild("SpriteBG/BtnLevelUp");
        _BtnLevelUp = trans.GetComponent<UIButton>();
        EventDelegate.Add(_BtnLevelUp.onClick, onBtnLevelUpClick);

        trans = transform.FindChild("SpriteBG/BtnLevelUp/SpriteNotice");
        _SpriteNotice = trans.GetComponent<UISprite>();

        trans = transform.FindChild("SpriteBG/BtnLevelUp/SpriteNotice/LabelNotice");
        _LabelNotice = trans.GetComponent<UILabel>();

        trans = transform.FindChild("BtnClose");
        _BtnClose = trans.GetComponent<UIButton>();
        EventDelegate.Add(_BtnClose.onClick, onBtnCloseClick);

        trans = transform.FindChild("SpriteBG/BtnContinue");
        _BtnContinue = trans.GetComponent<UIButton>();
        EventDelegate.Add(_BtnContinue.onClick, onBtnContinueClick);

        trans = transform.FindChild("SpriteBG/BtnContinue/PanelCost");
        _PanelCost = trans.GetComponent<UIPanel>();

        trans = transform.FindChild("SpriteBG/BtnContinue/PanelCost/LabelCost");
        _LabelCost = trans.GetComponent<UILabel>();
		
		trans = transform.FindChild("SpriteBG/BtnContinue/SpriteLabelNoCost");
        _SpriteNoCost = trans.GetComponent<UISprite>();

        trans = transform.FindChild("SpriteBG/SpriteScore/LabelScore");
        _LabelScore = trans.GetComponent<UILabel>();

        trans = transform.FindChild("SpriteBG/SpriteNextGoal/LabelName");
        _LabelNextGoal = trans.GetComponent<UILabel>();

        trans = transform.FindChild("SpriteBG/SpriteNextGoal/LabelDes");
        _LabelDes = trans.GetComponent<UILabel>();

        trans = transform.FindChild("SpriteBG/SpriteNextGoal/SpriteIcon");
        _SpriteIcon = trans.GetComponent<UISprite>();

        // The label is filled here and again by InitInfo in the paid case, so it shows the cost
        // even if InitInfo never runs.
        _LabelCost.text = GlobalValueData.Instance().ReliveCost.ToString();
	}
	

    public void InitInfo(bool isfree)
    {
        _isfree = isfree;

        if(_isfree)
        {
            _SpriteNoCost.gameObject.SetActive(true);
            _PanelCost.gameObject.SetActive(false);
        }
        else
        {
			_SpriteNoCost.gameObject.SetActive(false);
            _PanelCost.gameObject.SetActive(true);

            _LabelCost.text = GlobalValueData.Instance().ReliveCost.ToString();
        }

        _LabelScore.text = PlayLogic.Instance().GetBaseScore().ToString();

        UpdateStarUp();
    }

    public void UpdateStarUp()
    {
        RoleInstData data = RoleDataManager.Instance().GetCurRoleInst();
        // Looks up the level-up template for the current role's job and star level, passing 1 as
        // the third argument. A null result hides the badge and sets its count to 0. Otherwise the
        // badge shows the role's notice count.
        RoleLevelUp temp = RoleLevelUpData.Instance().GetRoleUpTemp(data.Job, data.StarLevel, 1);
        if (temp == null)
        {
            UpdateNotice(0, false);
        }
        else
        { 
            UpdateNotice(data.GetNoticeCount(), true);
        }
    }

    public void ShowNextGoal(LootAward temp, int nextDistance)
    {
        int curDistance = PlayLogic.Instance().GetCurDistance();
		GlobalValueData valData = GlobalValueData.Instance();
		int index = PetLogic.Instance().GetPetIndexByID(valData.GoalPetID);
        PetInstData instData = RoleDataManager.Instance().GetPetInst(index);
		// The goal-pet branch is used when the goal pet's status is false and the current distance
		// is below GoalPetDistance. It shows the pet's name, the remaining distance and a 3D model
		// in place of the icon. Example: a goal of 1000 at distance 400 shows "600".
		if(instData.GetStatus == false && curDistance < valData.GoalPetDistance)
		{
			_SpriteIcon.gameObject.SetActive(false);
			_LabelNextGoal.text = instData.GetTemplate().PetName;
			_LabelDes.text = (valData.GoalPetDistance-curDistance).ToString();
            PetLogic.Instance().ShowPetModel(instData.GetTemplate().ResourceName, new Vector3(valData.PetModelPosX, valData.PetModelPosY, valData.PetModelPosZ));
		}
		else
		{
	        // With no award the method returns early, and the labels keep their previous text.
	        if (temp == null)
	        {
	            return;
	        }
	
	        _SpriteIcon.gameObject.SetActive(true);
	        // All three branches name the award the same way. Only a magic box uses the fixed
	        // "MagicBox" sprite; the other two use the award's own icon.
	        if (temp.IsMagicBox())
	        {
	            _SpriteIcon.spriteName = "MagicBox";            
	            _LabelNextGoal.text = LootTemplate.GetName(temp.type, temp.id, temp.count);
	        }
	        else if (temp.IsItem())
	        {
	            _SpriteIcon.spriteName = temp.GetIcon();
	            _LabelNextGoal.text = LootTemplate.GetName(temp.type, temp.id, temp.count);
	        }
	        else
	        {
	            _SpriteIcon.spriteName = temp.GetIcon();
				_LabelNextGoal.text = LootTemplate.GetName(temp.type, temp.id, temp.count);
	        }
	        // Shows the distance left to the award. Example: nextDistance 500 at distance 320
	        // shows "180".
	        _LabelDes.text = (nextDistance - curDistance).ToString();
		}
    }

    public void UpdateNotice(int count, bool isVisible)
    {
        _LabelNotice.text = count.ToString();
        _SpriteNotice.gameObject.SetActive(isVisible);
    }

    void onBtnLevelUpClick()
    {
        // Opens the star level-up or buy flow and turns off the pet dialog mode.
        PlayerSelectLogic.Instance().ShowPlayerStarLevelUpOrBuy();
        PetLogic.Instance().ChangeCurDialogPetMode(false);
    }
    void onBtnCloseClick()
    {
        // Closing ends the run through DoResult instead of reviving.
        PlayLogic.Instance().DoResult();
        PetLogic.Instance().onPetDialogClose();
    }

    void onBtnContinueClick()
    {
        PetLogic.Instance().ChangeCurDialogPetMode(false);
        if(!_isfree)
        {
            int cost = GlobalValueData.Instance().ReliveCost;
            int curSmoney = RoleDataManager.Instance().GetSmoney();
            // When the balance is short, nothing is charged and this same method is passed to
            // NoticeUnconsume as the callback.
            if (curSmoney < cost)
            {
                MallLogic.Instance().NoticeUnconsume(2, cost, onBtnContinueClick);
                return;
            }
            // The charge is made by writing the new balance. It is then reported to Umeng
            // analytics as item "relive", with quantity 1 and the cost as the price.
            RoleDataManager.Instance().UpdateSmoney(curSmoney - cost);
            Umeng.GA.Buy("relive", 1, cost);
        }		
		// The free path and the paid path both end here, closing the pet dialog and then reviving.
		PetLogic.Instance().onPetDialogClose();
        PlayLogic.Instance().Relive();


    }
}
