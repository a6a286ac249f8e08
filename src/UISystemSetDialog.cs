/*
 * Settings dialog with toggles for background music and sound effects, plus an about button and a
 * close button. InitInfo copies the current mute flags from AudioManager into the toggle sprites.
 * Each toggle inverts its flag, applies it to AudioManager, saves it through RoleDataManager and
 * redraws its sprite. A muted channel shows "switch_on".
 */
using UnityEngine;

public class UISystemSetDialog : MonoBehaviour {

    private UIButton _BtnClose;
    private UIButton _BtnAbout;
    private UIButton _BtnGame;
    private UIButton _BtnBG;

    void Awake(){
        Transform childTransform = transform.FindChild("BtnClose");
        _BtnClose = childTransform.GetComponent<UIButton>();
        EventDelegate.Add(_BtnClose.onClick, onBtnClose);

        childTransform = transform.FindChild("BtnAbout");
        _BtnAbout = childTransform.GetComponent<UIButton>();
        EventDelegate.Add(_BtnAbout.onClick, onBtnAbout);

        childTransform = transform.FindChild("BtnGame");
        _BtnGame = childTransform.GetComponent<UIButton>();
        EventDelegate.Add(_BtnGame.onClick, onBtnGame);

        childTransform = transform.FindChild("BtnBG");
        _BtnBG = childTransform.GetComponent<UIButton>();
        EventDelegate.Add(_BtnBG.onClick, onBtnBG);

    }

    /// <summary>
    /// Awake sets no sprites, so call this whenever the dialog opens; otherwise the toggles keep
    /// their prefab images.
    /// </summary>
    public void InitInfo(){

        _BtnBG.normalSprite = AudioManager.instance.GetBGMMute() ? "switch_on":"switch_off";
        _BtnGame.normalSprite = AudioManager.instance.GetEffectMute() ? "switch_on":"switch_off";
    }

    void onBtnClose(){
        this.gameObject.SetActive(false);
    }

    void onBtnAbout(){
        SystemSetManager.Instance().ShowGameInfoDialog();
    }

    void onBtnGame(){
        // The new value is computed from AudioManager's current state, not from the sprite, so the
        // toggle stays correct even if the state was changed elsewhere.
        bool isMute = !AudioManager.instance.GetEffectMute();
        AudioManager.instance.SetEffectMute(isMute);
        RoleDataManager.Instance().SaveAudioGame(isMute);
       _BtnGame.normalSprite = isMute ? "switch_on":"switch_off";
    }

    void onBtnBG(){
        bool isMute = !AudioManager.instance.GetBGMMute();
        AudioManager.instance.SetBGMMute(isMute);
        RoleDataManager.Instance().SaveAudioBGM(isMute);
       _BtnBG.normalSprite = isMute ? "switch_on":"switch_off";
    }
}
