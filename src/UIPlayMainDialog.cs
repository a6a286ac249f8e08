/*
 * Drives the in-run HUD: Awake finds every widget once by its child path and wires the stop, pass,
 * item and fly buttons to PlayLogic, PlayerController and AudioManager calls. Game code then
 * pushes values in through the public Update and Show methods, which only set label text, sprite
 * names, slider values and panel visibility. Three pieces hide themselves later: the fly panel
 * after a timed coroutine, the notice when its position tween finishes, and the combo score panel
 * when its fade ends. Awake must run before any public method, since they all use the cached
 * references.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// In-run display: lives, score, coins, box count, item buttons, buff bars, fly panel, notices and
/// combo.
/// </summary>
public class UIPlayMainDialog : MonoBehaviour {
    private UILabel _LabelBoxCount;
    private UIPanel _PanelBox;

    private UILabel _LabelScore;
    private UILabel _LabelCoin;

    private UISprite _SpriteScoreInfo;
    private UISprite _SpriteCoinInfo;

    private UILabel _LabelMagnetCount;
    private UILabel _LabelDoubleCount;
    private UILabel _LabelImmuneCount;

    private UIPanel _PanelUseItem;

    private UISprite _SpriteLife;
    private UIPanel _PanelLife;

    private UISlider _ProgressBarImmune;
    private UISlider _ProgressBarDouble;
    private UISlider _ProgressBarMagnet;
    private UISlider _ProgressNpcPower;
    private UIPanel _PanelBuffImmune;
    private UIPanel _PanelBuffDouble;
    private UIPanel _PanelBuffMagnet;
    private UIPanel _PanelNpcPower;

    private UIPanel _PanelFly;
    /// <summary>
    /// Fade tween on the fly panel itself, rewound and replayed by PlayFlyAlpha and rewound again
    /// by StopFlyAlpha.
    /// </summary>
    private TweenAlpha _tweenAlpha;
    private UIButton _BtnFly;
    private UILabel _LabelFlyCount;
    private UILabel _LabelNotice;
    /// <summary>
    /// Tween on the notice panel, so the same reference is used both to play the slide and to show
    /// or hide the panel.
    /// </summary>
    private TweenPosition _TweenPos;

    private UIPanel _PanelCombo;
    private UISprite _SpriteTen;
    private UISprite _SpriteOne;
    /// <summary>
    /// Scale tweens on the two combo digit sprites, replayed on every combo change above one.
    /// </summary>
    private TweenScale _tweenTen;
    private TweenScale _tweenOne;

    private UIPanel _PanelComboScore;
    private TweenAlpha _tweenScore;

    void Start()
    {
    }

    /// <summary>
    /// Visible only when ChangeMainView passes showPass as true.
    /// </summary>
    private UIButton _BtnPass;

    /// <summary>
    /// Every child path looked up here must exist under this object, because each result is used at
    /// once without a null check.
    /// </summary>
    void Awake()
    {
        Transform trans = transform.FindChild("PanelLife/SpriteLife");
        _SpriteLife = trans.GetComponent<UISprite>();

        trans = transform.FindChild("PanelLife");
        _PanelLife = trans.GetComponent<UIPanel>();
		
		trans = transform.FindChild("BtnPass");
		_BtnPass = trans.GetComponent<UIButton>();
		// EventDelegate.Add appends the handler to the NGUI button's click list.
		EventDelegate.Add(_BtnPass.onClick,onBtnPass);
		
        trans = transform.FindChild("PanelLife/BtnStop");
        UIButton btn = trans.GetComponent<UIButton>();
        EventDelegate.Add(btn.onClick, onBtnStopClick);

        trans = transform.FindChild("PanelBox");
        _PanelBox = trans.GetComponent<UIPanel>();

        trans = transform.FindChild("PanelBox/LabelBoxCount");
        _LabelBoxCount = trans.GetComponent<UILabel>();

        trans = transform.FindChild("SpriteScoreInfo");
        _SpriteScoreInfo = trans.GetComponent<UISprite>();

        trans = transform.FindChild("SpriteScoreInfo/Label");
        _LabelScore = trans.GetComponent<UILabel>();

        trans = transform.FindChild("SpriteCoinInfo");
        _SpriteCoinInfo = trans.GetComponent<UISprite>();

        trans = transform.FindChild("SpriteCoinInfo/Label");
        _LabelCoin = trans.GetComponent<UILabel>();

        trans = transform.FindChild("PanelUseItem");
        _PanelUseItem = trans.GetComponent<UIPanel>();

        trans = transform.FindChild("PanelUseItem/BtnMagnet");
        btn = trans.GetComponent<UIButton>();
        // The first UILabel on the button or beneath it is taken as that item's count label, so
        // the button's hierarchy decides which label updates.
        _LabelMagnetCount = trans.GetComponentInChildren<UILabel>();
        EventDelegate.Add(btn.onClick, onBtnMagnetClick);

        trans = transform.FindChild("PanelUseItem/BtnDouble");
        btn = trans.GetComponent<UIButton>();
        _LabelDoubleCount = trans.GetComponentInChildren<UILabel>();
        EventDelegate.Add(btn.onClick, onBtnDoubleClick);

        trans = transform.FindChild("PanelUseItem/BtnImmune");
        btn = trans.GetComponent<UIButton>();
        _LabelImmuneCount = trans.GetComponentInChildren<UILabel>();
        EventDelegate.Add(btn.onClick, onBtnImmuneClick);

        trans = transform.FindChild("PanelBuffImmune");
        _PanelBuffImmune = trans.GetComponent<UIPanel>();
        // The slider is found while the panel is still active, because GetComponentInChildren
        // skips inactive children by default. Hiding the panel first would make the lookup fail.
        _ProgressBarImmune = _PanelBuffImmune.GetComponentInChildren<UISlider>();
        _PanelBuffImmune.gameObject.SetActive(false);

        trans = transform.FindChild("PanelBuffMagnet");
        _PanelBuffMagnet = trans.GetComponent<UIPanel>();
        _ProgressBarMagnet = _PanelBuffMagnet.GetComponentInChildren<UISlider>();
        _PanelBuffMagnet.gameObject.SetActive(false);

        trans = transform.FindChild("PanelBuffDouble");
        _PanelBuffDouble = trans.GetComponent<UIPanel>();
        _ProgressBarDouble = _PanelBuffDouble.GetComponentInChildren<UISlider>();
        _PanelBuffDouble.gameObject.SetActive(false);

        trans = transform.FindChild("PanelNpcPower");
        _PanelNpcPower = trans.GetComponent<UIPanel>();
        // The NPC power panel is left visible, unlike the three buff panels.
        _ProgressNpcPower = _PanelNpcPower.GetComponentInChildren<UISlider>();

        trans = transform.FindChild("PanelFly");
        _PanelFly = trans.GetComponent<UIPanel>();
        _tweenAlpha = trans.GetComponent<TweenAlpha>();

        trans = transform.FindChild("PanelFly/BtnFly");
        _BtnFly = trans.GetComponent<UIButton>();
        _LabelFlyCount = trans.GetComponentInChildren<UILabel>();
        EventDelegate.Add(_BtnFly.onClick, onBtnFlyClick);
        // The fly panel stays hidden until PlayFlyAlpha shows it.
        _PanelFly.gameObject.SetActive(false);

        trans = transform.FindChild("PanelNotice");
        _TweenPos = trans.GetComponent<TweenPosition>();
        // Each finished notice slide calls onTweenPosEnd, which hides the notice again.
        _TweenPos.AddOnFinished(onTweenPosEnd);

        trans = transform.FindChild("PanelNotice/SpriteNotice/LabelNotice");
        _LabelNotice = trans.GetComponent<UILabel>();
		
		trans = transform.FindChild("PanelComboScore");
		_PanelComboScore = trans.GetComponent<UIPanel>();
		// The fade tween on the combo score panel, replayed by ShowAddScore.
		_tweenScore = trans.GetComponent<TweenAlpha>();

		trans = transform.FindChild("PanelCombo");
		_PanelCombo = trans.GetComponent<UIPanel>();

		trans = transform.FindChild("PanelCombo/SpriteTen");
		_SpriteTen = trans.GetComponent<UISprite>();
		_tweenTen = trans.GetComponent<TweenScale>();

		trans = transform.FindChild("PanelCombo/SpriteOne");
		_SpriteOne = trans.GetComponent<UISprite>();
		_tweenOne = trans.GetComponent<TweenScale>();

        // The notice, combo digits and buff panels start hidden or idle until the first update
        // asks for them.
        _TweenPos.gameObject.SetActive(false);
		_tweenOne.enabled = false;
		_tweenTen.enabled = false;
    }
	
	public void PlayFlyAlpha()
	{
		_PanelFly.gameObject.SetActive(true);
		// Rewinding before playing makes a repeated call restart the fade from its start instead
		// of continuing where it was.
		_tweenAlpha.ResetToBeginning();
		_tweenAlpha.PlayForward();
        // The fly panel fades out on its own after FlyAlphaTime seconds unless StopFlyAlpha runs
        // first.
        StopCoroutine("IEStopFlyAlpha");
        // The coroutine is stopped and started by name, so each call restarts the timer and gets
        // the full FlyAlphaTime.
        StartCoroutine("IEStopFlyAlpha");
	}

    /// <summary>
    /// Stops the current audio and starts the run through PlayerController, skipping the rest of
    /// the opening.
    /// </summary>
    void onBtnPass()
    {
        AudioManager.instance.StopAudio();
        PlayerController.Instance().Begin();
    }

	/// <summary>
	/// During the opening sequence the run display is hidden, and the pass button is shown only
	/// when asked.
	/// </summary>
	public void ChangeMainView(bool isOP, bool showPass)
	{
        // For example, ChangeMainView(true, true) hides the box, coin, score, item, life and NPC
        // power panels and shows the pass button. The buff, fly, notice and combo panels are not
        // touched here.
        _PanelBox.gameObject.SetActive(!isOP);          
        _SpriteCoinInfo.gameObject.SetActive(!isOP);
        _SpriteScoreInfo.gameObject.SetActive(!isOP);  
        _PanelUseItem.gameObject.SetActive(!isOP);                                          
        _PanelLife.gameObject.SetActive(!isOP);
        _PanelNpcPower.gameObject.SetActive(!isOP);
        _BtnPass.gameObject.SetActive(showPass);
	}
	
	/// <summary>
	/// A new notice replaces the text and restarts the slide from the beginning, even if an earlier
	/// notice is still moving.
	/// </summary>
	public void PlayNotice(string noticeInfo)
	{
		_TweenPos.gameObject.SetActive(true);
		_LabelNotice.text = noticeInfo;
		_TweenPos.ResetToBeginning();
		_TweenPos.PlayForward();
	}

    void onTweenPosEnd()
    {
        _TweenPos.gameObject.SetActive(false);
    }

    IEnumerator IEStopFlyAlpha()
    {
        // FlyAlphaTime is read when the wait begins, so a change made during the wait applies only
        // to the next call.
        yield return new WaitForSeconds(GlobalValueData.Instance().FlyAlphaTime);
        StopFlyAlpha();
    }
	
	public void StopFlyAlpha()
	{
        // Does nothing when the panel is already hidden, so the timed stop and a direct call can
        // both run.
        if (_PanelFly.gameObject.activeSelf)
        {
            // The tween is reversed and then rewound, which leaves it at its start for the next
            // PlayFlyAlpha. The panel is hidden in the same call, so no reverse fade is seen.
            _tweenAlpha.PlayReverse();
            _tweenAlpha.ResetToBeginning();
            _PanelFly.gameObject.SetActive(false);
        }
	}

    void onBtnStopClick()
    {
        // The stop button hands the status change to PlayLogic.
        PlayLogic.Instance().ChangeGameStatus();        
    }

    void onBtnMagnetClick()
    {
        // Slot ids are 1 magnet, 2 immune, 3 double and 10 fly, matching UpdatSlotCount.
        PlayLogic.Instance().UseSlotItem(1);
    }

    void onBtnDoubleClick()
    {
        PlayLogic.Instance().UseSlotItem(3);
    }

    void onBtnImmuneClick()
    {
        PlayLogic.Instance().UseSlotItem(2);
    }

    void onBtnFlyClick()
    {
        PlayLogic.Instance().UseSlotItem(ItemType.fly);
    }

    public void UpdateLife(int count)
    {
        // Negative counts leave the sprite unchanged; the count picks a sprite named "shengming0"
        // plus the count, so it needs one sprite per value.
        if (count >= 0)
        {
            // For example, a count of 3 gives "shengming03" and a count of 10 gives
            // "shengming010".
            _SpriteLife.spriteName = "shengming0" + count;
        }
    }

    public void UpdataBoxCount(int count)
    {
        _LabelBoxCount.text = count.ToString();
    }

    public void UpdatSlotCount(int slot, int count)
    {
        // The slot numbers must match the ids the item buttons pass to UseSlotItem.
        switch (slot)
        { 
            case 1:
                _LabelMagnetCount.text = count.ToString();
                break;
            case 2:
                _LabelImmuneCount.text = count.ToString();
                break;
            case 3:
                _LabelDoubleCount.text = count.ToString();
                break;
            // Any slot other than 1 to 3 updates the fly count.
            default:
                _LabelFlyCount.text = count.ToString();
                break;
        }
    }

    public void UpdateNpcPower(float value)
    {
        // The value is passed straight to the slider without any scaling.
        _ProgressNpcPower.value = value;
    }

    public void UpdataCoin(int count)
    {
        _LabelCoin.text = count.ToString();
    }

    public void UpdataScore(int count)
    {
        _LabelScore.text = count.ToString();
    }

    public void UpdateImmuneBuff(float value)
    {
        // The bar is set before the visibility check, so a zero value still writes zero to the bar
        // as the panel hides.
        _ProgressBarImmune.value = value;
        // Zero hides the buff panel and any positive value shows it; a negative value changes only
        // the bar.
        if (value == 0)
        {
            _PanelBuffImmune.gameObject.SetActive(false);
        }
        // The activeSelf check means a panel that is already showing is not activated again on
        // each update.
        if (value > 0 && !_PanelBuffImmune.gameObject.activeSelf)
        {
            _PanelBuffImmune.gameObject.SetActive(true);
        }
    }

    public void UpdateMagnetBuff(float value)
    {
        _ProgressBarMagnet.value = value;
        if (value == 0)
        {
            _PanelBuffMagnet.gameObject.SetActive(false);
        }
        if (value > 0 && !_PanelBuffMagnet.gameObject.activeSelf)
        {
            _PanelBuffMagnet.gameObject.SetActive(true);
        }
    }

    public void UpdateDoubleBuff(float value)
    {
        _ProgressBarDouble.value = value;
        if (value == 0)
        {
            _PanelBuffDouble.gameObject.SetActive(false);
        }
        if (value > 0 && !_PanelBuffDouble.gameObject.activeSelf)
        {
            _PanelBuffDouble.gameObject.SetActive(true);
        }
    }

    public void ShowFlyBox()
    {
        // Each call makes a new flying box under this dialog and sends it toward the box panel's
        // local position.
        GameObject flyboxobj = UISpriteFlyBox.CreateFlyBox(gameObject);
        UISpriteFlyBox flyBoxComponent = flyboxobj.GetComponent<UISpriteFlyBox>();
        flyBoxComponent.PlayFly(_PanelBox.transform.localPosition);
    }
	
	/// <summary>
	/// A combo of one or less hides the display, since a single hit is not a combo.
	/// </summary>
	public void ShowCombo(int count)
	{
        if(count <= 1)
        {
		    _PanelCombo.gameObject.SetActive(false);
        }
		else
		{ 
			
			_PanelCombo.gameObject.SetActive(true);
			// Split into two digit sprites, e.g. 27 gives "cnum_2" and "cnum_7"; 100 or more gives
			// a tens value above 9.
			int ten = count/10;
			int one = count%10;
			_SpriteOne.spriteName = "cnum_"+one;			
			_SpriteTen.spriteName = "cnum_"+ten;
			// Both digits are rewound before playing, so each new count replays the pop even while
			// the last one is still running.
			_tweenOne.ResetToBeginning();
			_tweenTen.ResetToBeginning();
			_tweenOne.PlayForward();
			_tweenTen.PlayForward();
		}
	}
	
	public void ShowAddScore(int value)
	{
		if(value == 0)
		{
			_PanelComboScore.gameObject.SetActive(false);
		}
		else
		{
			_PanelComboScore.gameObject.SetActive(true);
            // The panel hides itself when the fade ends; zero hides it at once.
            _tweenScore.SetOnFinished(ShowScoreFinished);
            _tweenScore.ResetToBeginning();
            _tweenScore.PlayForward();
		}
	}

    /// <summary>
    /// Runs once at the end of each fade and hides the score panel until the next non-zero value.
    /// </summary>
    void ShowScoreFinished()
    {
        _PanelComboScore.gameObject.SetActive(false);
    }
}
