/*
 * Quest overlay that switches a fixed set of children on and off: a head sprite, start, jump-in,
 * jump-out, success and loss textures, an info panel with up to three description rows, and a
 * two-digit timer panel. Awake caches every child by path. Each Show method then sets most of
 * these elements so that a single state is visible. ShowStart touches only the two start textures
 * and leaves the rest as the previous call set them. While the timer panel is active, Update pulls
 * the current time from QuestLogic every frame, so the digits follow the quest without being
 * pushed.
 */
using UnityEngine;

public class UIQuestDialog : MonoBehaviour {

    //UITexture
    private UITexture _textureSuccess;
    private UITexture _textureLoss;
    private UITexture _textureStart;
    private UITexture _textureJumpIn;
    private UITexture _textureJumpOut;

    //UISprite
    private UISprite _spriteHead;

    //UIPanel
    private UIPanel _panelInfo;
    private UIPanel _panelTime;

    //UILabel
    private UILabel _labelQuestInfo0;
    private UILabel _labelQuestInfo1;
    private UILabel _labelQuestInfo2;

    //UISprite
    private UISprite _spriteBG0;
    private UISprite _spriteBG1;
    private UISprite _spriteBG2;

    //UISprite
    private UISprite _spriteTen;
    private UISprite _spriteOne;

    /// <summary>
    /// Every named child path must exist under this transform. FindChild returns null for a missing
    /// path, and GetComponent on that null throws.
    /// </summary>
    void Awake(){
        Transform childTransform = transform.FindChild("PanelQuestInfo");
        _panelInfo = childTransform.GetComponent<UIPanel>();

        childTransform = transform.FindChild("PanelQuestInfo/LabelQuestInfo0");
        _labelQuestInfo0 = childTransform.GetComponent<UILabel>();

        childTransform = transform.FindChild("PanelQuestInfo/LabelQuestInfo1");
        _labelQuestInfo1 = childTransform.GetComponent<UILabel>();

        childTransform = transform.FindChild("PanelQuestInfo/LabelQuestInfo2");
        _labelQuestInfo2 = childTransform.GetComponent<UILabel>();

        childTransform = transform.FindChild("PanelQuestInfo/Sprite0");
        _spriteBG0 = childTransform.GetComponent<UISprite>();

        childTransform = transform.FindChild("PanelQuestInfo/Sprite1");
        _spriteBG1 = childTransform.GetComponent<UISprite>();

        childTransform = transform.FindChild("PanelQuestInfo/Sprite2");
        _spriteBG2 = childTransform.GetComponent<UISprite>();

        childTransform = transform.FindChild("PanelTime");
        _panelTime = childTransform.GetComponent<UIPanel>();

        childTransform = transform.FindChild("PanelTime/SpriteTen");
        _spriteTen = childTransform.GetComponent<UISprite>();

        childTransform = transform.FindChild("PanelTime/SpriteOne");
        _spriteOne = childTransform.GetComponent<UISprite>();

        childTransform = transform.FindChild("TextureSuccess");
        _textureSuccess = childTransform.GetComponent<UITexture>();

        childTransform = transform.FindChild("TextureLoss");
        _textureLoss = childTransform.GetComponent<UITexture>();

        childTransform = transform.FindChild("TextureStart");
        _textureStart = childTransform.GetComponent<UITexture>();

        childTransform = transform.FindChild("TextureJumpIn");
        _textureJumpIn = childTransform.GetComponent<UITexture>();

        childTransform = transform.FindChild("TextureJumpOut");
        _textureJumpOut = childTransform.GetComponent<UITexture>();

        childTransform = transform.FindChild("SpriteHead");
        _spriteHead = childTransform.GetComponent<UISprite>();

    }

    public void ShowHead(int mapType){
        _panelInfo.gameObject.SetActive(false);
        _panelTime.gameObject.SetActive(false);
        _textureLoss.gameObject.SetActive(false);
        _textureSuccess.gameObject.SetActive(false);
        _textureJumpOut.gameObject.SetActive(false);
        // Any mapType other than GameDef.MapType_Quest falls through to "head_jump".
        _spriteHead.spriteName = mapType == GameDef.MapType_Quest ? "head_sister" : "head_jump" ;
        _spriteHead.gameObject.SetActive(true);
        _textureJumpIn.gameObject.SetActive(false);
        _textureStart.gameObject.SetActive(false);
    }

    /// <summary>
    /// Changes only the two start textures; the head sprite and everything else stay as they were.
    /// If mapType matches neither constant, both textures are hidden.
    /// </summary>
    public void ShowStart(int mapType){
        _textureJumpIn.gameObject.SetActive(mapType == GameDef.MapType_Jump);
        _textureStart.gameObject.SetActive(mapType == GameDef.MapType_Quest);
    }

    /// <summary>
    /// Hides every other element and shows the success texture alone. ShowLoss and ShowExit follow
    /// the same pattern for their own texture.
    /// </summary>
    public void ShowSuccess(){
        _spriteHead.gameObject.SetActive(false);
        _panelInfo.gameObject.SetActive(false);
        _panelTime.gameObject.SetActive(false);
        _textureLoss.gameObject.SetActive(false);
        _textureSuccess.gameObject.SetActive(true);
        _textureStart.gameObject.SetActive(false);
        _textureJumpOut.gameObject.SetActive(false);
        _textureJumpIn.gameObject.SetActive(false);
    }

    public void ShowLoss(){
        _spriteHead.gameObject.SetActive(false);
        _panelInfo.gameObject.SetActive(false);
        _panelTime.gameObject.SetActive(false);
        _textureLoss.gameObject.SetActive(true);
        _textureSuccess.gameObject.SetActive(false);
        _textureStart.gameObject.SetActive(false);
        _textureJumpOut.gameObject.SetActive(false);
        _textureJumpIn.gameObject.SetActive(false);
    }

    public void ShowExit(){
        _spriteHead.gameObject.SetActive(false);
        _panelInfo.gameObject.SetActive(false);
        _panelTime.gameObject.SetActive(false);
        _textureLoss.gameObject.SetActive(false);
        _textureSuccess.gameObject.SetActive(false);
        _textureStart.gameObject.SetActive(false);
        _textureJumpIn.gameObject.SetActive(false);
        _textureJumpOut.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the info panel and the timer together. The info labels keep whatever UpdateQuestInfo
    /// last wrote. The digits are set at once so they are correct before the first Update refresh.
    /// </summary>
    public void ShowSisterQuest(QuestTemplate temp, int time){
        _spriteHead.gameObject.SetActive(false);
        _textureLoss.gameObject.SetActive(false);
        _textureSuccess.gameObject.SetActive(false);
        _textureStart.gameObject.SetActive(false);

        _panelInfo.gameObject.SetActive(true);
        _textureJumpOut.gameObject.SetActive(false);
        _textureJumpIn.gameObject.SetActive(false);
        _panelTime.gameObject.SetActive(true);
        SetTimeInfo(time);
    }

    /// <summary>
    /// Same as ShowSisterQuest, except the info panel stays hidden and only the timer shows.
    /// </summary>
    public void ShowJumpQuest(int time){
        _spriteHead.gameObject.SetActive(false);
        _textureLoss.gameObject.SetActive(false);
        _textureSuccess.gameObject.SetActive(false);
        _textureStart.gameObject.SetActive(false);

        _panelInfo.gameObject.SetActive(false);
        _textureJumpOut.gameObject.SetActive(false);
        _textureJumpIn.gameObject.SetActive(false);
        _panelTime.gameObject.SetActive(true);
        SetTimeInfo(time);
    }

    /// <summary>
    /// A row's background sprite shows only when its text differs from string.Empty. For example,
    /// UpdateQuestInfo("a") shows row 0 and hides rows 1 and 2. A null argument also differs from
    /// string.Empty, so its background is shown with an empty label.
    /// </summary>
    public void UpdateQuestInfo(string desc0="", string desc1="", string desc2="")
    {
        _spriteHead.gameObject.SetActive(false);
        _textureStart.gameObject.SetActive(false);
        _panelInfo.gameObject.SetActive(true);
        _spriteBG0.gameObject.SetActive(desc0 != string.Empty);
        _labelQuestInfo0.text = desc0;
        _spriteBG1.gameObject.SetActive(desc1 != string.Empty);
        _labelQuestInfo1.text = desc1;
        _spriteBG2.gameObject.SetActive(desc2 != string.Empty);
        _labelQuestInfo2.text = desc2;
    }


    // Update is called once per frame
    void Update () {
	// Because of this per-frame poll, hiding the timer panel is enough to stop the updates.
	if(_panelTime.gameObject.activeSelf){
        SetTimeInfo (QuestLogic.Instance().GetCurTime());
    }
	}

    /// <summary>
    /// Splits the value into a tens digit and a ones digit for the sprite names. For example, 37
    /// gives "num_3" and "num_7". The split assumes 0–99: 123 gives "num_12" and "num_3".
    /// </summary>
    private void SetTimeInfo(int time){
        int ten = time/10;
        int one = time%10;

        _spriteTen.spriteName = "num_" + ten;
        _spriteOne.spriteName = "num_" + one;

    }


}
