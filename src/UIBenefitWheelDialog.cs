/*
 * Runs a ten-slot prize wheel dialog. The Go button hands the roll to BenefitWheelLogic, and
 * WheelActionPlay spins the Container's rotation tween to the given slot. When the tween finishes,
 * onFinishedCommon stores the new resting slot, clears the playing flag, calls DoReward and
 * refreshes both currency labels. While _isPlaying is set, further Go clicks are ignored.
 */
using UnityEngine;

public class UIBenefitWheelDialog : MonoBehaviour {
	private UILabel _LabelSmoney;
	private UILabel _LabelMoney;
	private UIButton _BtnAddMoney;
	private UIButton _BtnAddSmoney;
	private UIButton _BtnClose;
	private UIButton _BtnGo;
    private TweenRotation _tweenRotation;

	void Awake()
	{
		Transform trans = transform.FindChild("BtnClose");
		_BtnClose = trans.GetComponent<UIButton>();
		EventDelegate.Add(_BtnClose.onClick, onBtnCloseClick);

		trans = transform.FindChild("LabelSmoney");
		_LabelSmoney = trans.GetComponent<UILabel>();

		trans = transform.FindChild("LabelMoney");
		_LabelMoney = trans.GetComponent<UILabel>();

		trans = transform.FindChild("BtnAddMoney");
		_BtnAddMoney = trans.GetComponent<UIButton>();
		EventDelegate.Add(_BtnAddMoney.onClick, onBtnAddMoneyClick);

		trans = transform.FindChild("BtnAddSmoney");
		_BtnAddSmoney = trans.GetComponent<UIButton>();
		EventDelegate.Add(_BtnAddSmoney.onClick, onBtnAddSmoneyClick);

		trans = transform.FindChild("BtnGo");
		_BtnGo = trans.GetComponent<UIButton>();
		EventDelegate.Add(_BtnGo.onClick, onBtnGoClick);
        
		trans = transform.FindChild("Container");
        _tweenRotation = trans.GetComponent<TweenRotation>();
        _tweenRotation.enabled = false;
	}

	public void RefreshMoneyInfo()
	{
		_LabelSmoney.text = RoleDataManager.Instance().GetSmoney().ToString();
		_LabelMoney.text = RoleDataManager.Instance().GetMoney().ToString();
    }


    bool _isPlaying = false;
    /// <summary>
    /// Holds the resting Z angle for each slot, 36 degrees apart starting at -18. A slot number
    /// indexes this array, so it must be 0 to 9.
    /// </summary>
    static int[] _rotationZ = new[] { 
		-18,
		-54,
		-90,
		-126,
		-162,
		-198,
		-234,
		-270,
		-306,
		-342
	} ;
	int _curSlot = 0;
	int _targetSlot;
	
    void Update () {
	}
	void onBtnAddSmoneyClick()
	{
        MallLogic.Instance().ShowMallDialog(1);
	}

    void onBtnAddMoneyClick()
    {
        MallLogic.Instance().ShowMallDialog(1);
    }

	void onBtnCloseClick()
	{
		gameObject.SetActive(false);
	}

	void onBtnGoClick()
	{
        if (_isPlaying)
        {
            return;
        }
        BenefitWheelLogic.Instance().DoWheelLoot();
	}

	public void WheelActionPlay(int slot)
	{
		_targetSlot = slot;
		int curRotationZ = _rotationZ[_curSlot];
		DebugManager.Instance().Log("from "+_curSlot+"("+_tweenRotation.transform.localRotation.z+")"+"to "+slot);
		_isPlaying = true;
		// The spin always turns in the negative direction: delta is wrapped into 0..359 and the
		// extra full rounds are added on top. Example: slot 0 (-18) to slot 2 (-90) gives a delta
		// of 72. With 3 rounds the target is -18-1152 = -1170, which is -90 modulo 360.
		int delta = curRotationZ - _rotationZ[_targetSlot];
		if(delta < 0)
			delta += 360;
		float toRotation = 360f*GlobalValueData.Instance().WheelExtraRounds+delta;
		_tweenRotation.ResetToBeginning();
		_tweenRotation.from.Set(0,0,curRotationZ);
		_tweenRotation.ResetToBeginning();
		_tweenRotation.to.Set(0,0, curRotationZ-toRotation);
		Debug.Log("endtime"+_tweenRotation.duration);
		// The handler is added for each spin and removed when it fires, so it runs once per spin.
		EventDelegate.Add(_tweenRotation.onFinished,onFinishedCommon);
		_tweenRotation.PlayForward();
	}

	void onFinishedCommon()
	{
        EventDelegate.Remove(_tweenRotation.onFinished, onFinishedCommon);
		_curSlot = _targetSlot;
		// A value of -1 marks that no target is pending.
		_targetSlot = -1;
		DebugManager.Instance().Log("onFinishedCommon:");
		_isPlaying = false;
        BenefitWheelLogic.Instance().DoReward();
		RefreshMoneyInfo();
    }
}
