using UnityEngine;
using System.Collections.Generic;
using VFS;

/// <summary>
/// A magic box that flies to the HUD's box counter when one is picked up. Finished boxes wait in a
/// pool for the next pickup.
/// </summary>
public class UISpriteFlyBox : MonoBehaviour
{
    private const string FLYBOX_PATH = "media/UI/SpriteFlyBox.dat";

    private static List<UISpriteFlyBox> s_pool = new List<UISpriteFlyBox>();

    private TweenPosition _tweenPosition;

    void Awake()
    {
        _tweenPosition = this.GetComponent<TweenPosition>();
    }

    /// <summary>
    /// A pooled box, or a new one from SpriteFlyBox.dat under parent.
    /// </summary>
    public static GameObject CreateFlyBox(GameObject parent)
    {
        if (s_pool.Count > 0)
        {
            UISpriteFlyBox box = s_pool[0];
            s_pool.RemoveAt(0);
            box.gameObject.SetActive(true);
            return box.gameObject;
        }
        AssetBundle bundle = AssetBundleManager.Instance().GetAssetBundle(FLYBOX_PATH);
        GameObject obj = NGUITools.AddChild(parent, (GameObject)bundle.mainAsset);
        obj.AddComponent<UISpriteFlyBox>();
        return obj;
    }

    /// <summary>
    /// Flies from where the box is to targetLocalPos, then updates the box count.
    /// </summary>
    public void PlayFly(Vector3 targetLocalPos)
    {
        _tweenPosition.from = this.transform.localPosition;
        _tweenPosition.to = targetLocalPos;
        EventDelegate.Add(_tweenPosition.onFinished, OnFlyEnd);
        _tweenPosition.ResetToBeginning();
        _tweenPosition.PlayForward();
    }

    private void OnFlyEnd()
    {
        EventDelegate.Remove(_tweenPosition.onFinished, OnFlyEnd);
        this.transform.localPosition = _tweenPosition.from;
        this.gameObject.SetActive(false);
        s_pool.Add(this);
        PlayLogic.Instance().OnFlyBoxPlayEnd();
    }

    /// <summary>
    /// Empties the pool, for when the dialogs and the boxes under them have been destroyed.
    /// </summary>
    public static void ClearPool()
    {
        s_pool.Clear();
    }
}
