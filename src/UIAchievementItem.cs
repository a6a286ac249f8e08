/*
 * Fills one achievement row. Awake caches four child widgets by name, and InitInfo then either
 * hides the row when the template's reward is not showable, or sets the description, reward text,
 * a finished or unfinished background, and a status line.
 */
using UnityEngine;

public class UIAchievementItem : MonoBehaviour {
	private UILabel _LabelInfo;
	private UISprite _SpriteInfoBG;
	private UILabel _LabelDisc;
	private UILabel _LabelScore;

	void Awake()
	{
		Transform trans = transform.FindChild("LabelInfo");
		_LabelInfo = trans.GetComponent<UILabel>();
		
		trans = transform.FindChild("LabelDisc");
		_LabelDisc = trans.GetComponent<UILabel>();
		
		trans = transform.FindChild("LabelScore");
		_LabelScore = trans.GetComponent<UILabel>();

        trans = transform.FindChild("SpriteInfoBG");
        _SpriteInfoBG = trans.GetComponent<UISprite>();
	}

	public void InitInfo(AchievementTemplate temp){
		if(!temp.RewardShowAble()){
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive(true);
		_LabelDisc.text = temp.ConditionDisc;
		_LabelScore.text = temp.RewardDisc;

		if(AchievementManager.Instance().IsAchievementFinish(temp.AchievementID)){
			_LabelInfo.text = GlobalStringData.Instance().AchievementFinishedText;
            _SpriteInfoBG.spriteName = "bg_finished";
        }
		else{
            _SpriteInfoBG.spriteName = "bg_unfinish";

            // An unfinished row shows the locked text when its condition is hidden. Otherwise it
            // shows progress as the current value over the target, e.g. "3/10".
            if (!temp.ConditionShowAble())
            {
				_LabelInfo.text = GlobalStringData.Instance().AchievementLockedText;
        	}
        	else
            {
                _LabelInfo.text = AchievementManager.Instance().GetAchievementValue(temp.ConditionType).ToString() + "/" + temp.ConditionValue;
			}
		}
	}
}
