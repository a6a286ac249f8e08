/*
 * Tutorial overlay built from a pointer animation, a mask sprite, four direction arrow textures,
 * start, end and boss notice textures, and a head sprite. Awake caches them all, pauses the
 * animation and hides everything. Each Show method then sets visibility for one tutorial step and
 * places and plays the pointer where needed. ShowBossNotice only turns the boss texture on and
 * leaves the other elements untouched.
 */
using UnityEngine;

public class UITutorialDialog : MonoBehaviour {


    private UITexture _textureUp;
    private UITexture _textureDown;
    private UITexture _textureLeft;
    private UITexture _textureRight;

    private UITexture _tutorialStart;
    private UITexture _tutorialEnd;
    private UITexture _tutorialBoss;

    private UISprite _spriteHead;
    private UISprite _spriteMask;
    private UISpriteAnimation _animation;

    void Awake () {

        Transform childTransform = transform.FindChild("SpriteHead");
        _spriteHead = childTransform.GetComponent<UISprite>();

        childTransform = transform.FindChild("SpriteMask");
        _spriteMask = childTransform.GetComponent<UISprite>();

        childTransform = transform.FindChild("TextureUp");
        _textureUp = childTransform.GetComponent<UITexture>();

        childTransform = transform.FindChild("TextureDown");
        _textureDown = childTransform.GetComponent<UITexture>();

        childTransform = transform.FindChild("TextureLeft");
        _textureLeft = childTransform.GetComponent<UITexture>();

        childTransform = transform.FindChild("TextureRight");
        _textureRight = childTransform.GetComponent<UITexture>();

        childTransform = transform.FindChild("SpriteTutorial");
        _animation = childTransform.GetComponent<UISpriteAnimation>();

        // Paused here so the pointer does not animate until ShowTips or ShowMapTips calls Play.
        _animation.Pause();

        childTransform = transform.FindChild("TextureStart");
        _tutorialStart = childTransform.GetComponent<UITexture>();

        childTransform = transform.FindChild("TextureEnd");
        _tutorialEnd = childTransform.GetComponent<UITexture>();

        childTransform = transform.FindChild("TextureBoss");
        _tutorialBoss = childTransform.GetComponent<UITexture>();

        _tutorialBoss.gameObject.SetActive(false);
        _tutorialStart.gameObject.SetActive(false);
        _tutorialEnd.gameObject.SetActive(false);
        _textureUp.gameObject.SetActive(false);
        _textureDown.gameObject.SetActive(false);
        _textureLeft.gameObject.SetActive(false);
        _textureRight.gameObject.SetActive(false);
        _animation.gameObject.SetActive(false);
        _spriteHead.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the mask with the pointer animation and hides the arrows and notices. The pointer goes
    /// to the target position plus offset in local coordinates, with z forced to 0. For example,
    /// xt=100 and offsetX=20 give x=120.
    /// </summary>
    public void ShowTips(float xt, float yt, float wt,float ht, float offsetX, float offSetY){
        float height = 1280;
        float width = height * Screen.width/Screen.height;

        _spriteHead.gameObject.SetActive(false);
        _tutorialBoss.gameObject.SetActive(false);
        _animation.gameObject.SetActive(true);
        _tutorialStart.gameObject.SetActive(false);
        _tutorialEnd.gameObject.SetActive(false);
        _textureUp.gameObject.SetActive(false);
        _textureDown.gameObject.SetActive(false);
        _textureLeft.gameObject.SetActive(false);
        _textureRight.gameObject.SetActive(false);
        _spriteMask.gameObject.SetActive(true);


        Vector3 v3 = _animation.transform.localPosition;
        v3.x = xt + offsetX;
        v3.y = yt + offSetY;
        v3.z = 0;
        _animation.transform.localPosition = v3;
        _animation.Play();

    }

    /// <summary>
    /// Shows the start texture and the pointer without the mask. Direction 1 shows the up arrow, 2
    /// down, 3 left and 4 right; any other value shows no arrow. The pointer goes to posX, posY
    /// with no offset.
    /// </summary>
    public void ShowMapTips(int direction, float posX, float posY){
        _spriteHead.gameObject.SetActive(false);
        _tutorialBoss.gameObject.SetActive(false);
        _animation.gameObject.SetActive(true);
        _spriteMask.gameObject.SetActive(false);
        _tutorialStart.gameObject.SetActive(true);
        _tutorialEnd.gameObject.SetActive(false);
        _textureUp.gameObject.SetActive(false);
        _textureDown.gameObject.SetActive(false);
        _textureLeft.gameObject.SetActive(false);
        _textureRight.gameObject.SetActive(false);

        switch (direction) {
        case 1:
            _textureUp.gameObject.SetActive(true);
            break;
        case 2:
            _textureDown.gameObject.SetActive(true);
            break;
        case 3:
            _textureLeft.gameObject.SetActive(true);
            break;
        case 4:
            _textureRight.gameObject.SetActive(true);
            break;
        default:
            break;
        }

        Vector3 v3 = _animation.transform.localPosition;
        v3.x = posX;
        v3.y = posY;
        v3.z = 0;
        _animation.transform.localPosition = v3;
        _animation.Play();

    }

    /// <summary>
    /// isStart chooses between the start and end texture. The pointer object is deactivated here,
    /// not paused.
    /// </summary>
    public void ShowNotice(bool isStart){
        _spriteHead.gameObject.SetActive(false);
        _tutorialBoss.gameObject.SetActive(false);
        _tutorialStart.gameObject.SetActive(isStart);
        _tutorialEnd.gameObject.SetActive(!isStart);
        _spriteMask.gameObject.SetActive(false);
        _textureUp.gameObject.SetActive(false);
        _textureDown.gameObject.SetActive(false);
        _textureLeft.gameObject.SetActive(false);
        _textureRight.gameObject.SetActive(false);
        _animation.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only turns the boss texture on; hiding it is left to ShowNotice, ShowHead or the tip
    /// methods.
    /// </summary>
    public void ShowBossNotice(){
        _tutorialBoss.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows only the head sprite and deactivates every other element, including the pointer.
    /// </summary>
    public void ShowHead(){

        _spriteHead.gameObject.SetActive(true);
        _tutorialBoss.gameObject.SetActive(false);
        _tutorialStart.gameObject.SetActive(false);
        _tutorialEnd.gameObject.SetActive(false);
        _spriteMask.gameObject.SetActive(false);
        _textureUp.gameObject.SetActive(false);
        _textureDown.gameObject.SetActive(false);
        _textureLeft.gameObject.SetActive(false);
        _textureRight.gameObject.SetActive(false);
        _animation.gameObject.SetActive(false);
    }

}
