/*
 * Wires the dialog's two buttons to the PlayLogic singleton (continue calls ChangeGameStatus, home
 * calls GameOver) and fills three labels through InitInfo, using references that Awake caches by
 * child path.
 */
using UnityEngine;

public class UIPlayStopDialog : MonoBehaviour {
    UIButton _BtnContinue;
    UIButton _BtnHome;
    UILabel _LabelScore;
    UILabel _LabelDes;
    UILabel _LabelMoney;

	// Use this for initialization
	void Awake () {
        Transform t = this.transform.FindChild("BtnContinue");
        _BtnContinue = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnContinue.onClick, onBtnContinueClick);
        t = this.transform.FindChild("BtnHome");
        _BtnHome = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnHome.onClick, onBtnHomeClick);
        t = this.transform.FindChild("SpriteCurInfo/LabelScore");
        _LabelScore = t.GetComponent<UILabel>();
        t = this.transform.FindChild("SpriteCurInfo/LabelDes");
        _LabelDes = t.GetComponent<UILabel>();
        t = this.transform.FindChild("SpriteCurInfo/LabelMoney");
        _LabelMoney = t.GetComponent<UILabel>();
    }

    private void onBtnContinueClick()
    {
        PlayLogic.Instance().ChangeGameStatus();
    }

    private void onBtnHomeClick()
    {
        PlayLogic.Instance().GameOver();
    }

    /// <summary>
    /// Relies on the labels cached in Awake. For example, des 120 shows as "120M".
    /// </summary>
    public void InitInfo(int coin,int des,int score)
    {
        _LabelMoney.text = coin.ToString();
        _LabelScore.text = score.ToString();
        _LabelDes.text = des.ToString()+"M";
    }
}
