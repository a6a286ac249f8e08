// Stand-in for the NGUI UI kit (global namespace): widgets keep their state (label text, sprite name,
// slider and toggle values, input text, button state, panel alpha); a click is the "OnClick"
// message, which a button answers by running its onClick delegates, a listener its onClick, a toggle by
// switching (one on per group); EventDelegate lists; NGUITools.AddChild; tweens move their value with the
// frames and run onFinished at the end. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    [NonSerialized] Callback mCallback;

    public EventDelegate() { }
    public EventDelegate(Callback call) { Set(call); }

    void Set(Callback call)
    {
        mCallback = call;
        MonoBehaviour mb = call != null ? call.Target as MonoBehaviour : null;
        if (mb != null) { mTarget = mb; mMethodName = call.Method.Name; }
    }
    bool Is(Callback call)
    {
        if (mCallback != null) return mCallback.Equals(call);
        return call != null && ReferenceEquals(call.Target, mTarget) && call.Method.Name == mMethodName;
    }

    public bool Execute()
    {
        if (mCallback == null && mTarget != null && !string.IsNullOrEmpty(mMethodName))
        {
            MethodInfo mi = mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (mi != null) mCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, mi);
        }
        if (mCallback == null) return false;
        mCallback();
        return true;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate d = list[i];
            if (d == null) { list.RemoveAt(i); continue; }
            d.Execute();
            if (i >= list.Count) break;
            if (list[i] != d) continue;
            i++;
        }
    }
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        foreach (EventDelegate d in list) if (d != null && d.Is(callback)) return d;
        EventDelegate n = new EventDelegate(callback);
        list.Add(n);
        return n;
    }
    public static void Set(List<EventDelegate> list, Callback callback) { if (list != null) { list.Clear(); list.Add(new EventDelegate(callback)); } }
    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        int i = list.FindIndex(d => d != null && d.Is(callback));
        if (i < 0) return false;
        list.RemoveAt(i);
        return true;
    }
}

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;
    public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
    [SerializeField] string mSpriteName = "";
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }
}

public class UITexture : UIWidget
{
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    public int depth;
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles, Flexible, Constrained, ConstrainedOnMobiles }
    public Scaling scalingStyle = Scaling.Flexible;
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    [SerializeField] bool mEnabled = true;
    [SerializeField] string mNormalSprite = "";

    public bool isEnabled { get { return mEnabled && enabled; } set { mEnabled = value; } }
    /// <summary>The sprite shown when idle: the button's own UISprite, or the first one below it.</summary>
    public string normalSprite
    {
        get { return mNormalSprite; }
        set
        {
            mNormalSprite = value;
            UISprite s = GetComponent<UISprite>() ?? GetComponentInChildren<UISprite>(true);
            if (s != null) s.spriteName = value;
        }
    }
    void OnClick()
    {
        if (!isEnabled) return;
        EventDelegate.Execute(onClick);
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener l = go.GetComponent<UIEventListener>();
        return l != null ? l : go.AddComponent<UIEventListener>();
    }
    void OnClick() { if (onClick != null) onClick(gameObject); }
}

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    static readonly List<UIToggle> s_all = new List<UIToggle>();
    /// <summary>Toggles of one group other than 0 are exclusive: turning one on turns the others off.</summary>
    public int group;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] bool mValue;

    void Awake() { s_all.Add(this); }
    void OnDestroy() { s_all.Remove(this); }

    public bool value
    {
        get { return mValue; }
        set
        {
            if (mValue == value) return;
            if (!value && group != 0 && !s_all.Exists(t => t != this && t.group == group && t.mValue)) return;
            if (value && group != 0)
                foreach (UIToggle t in s_all.ToArray()) if (t != this && t.group == group && t.mValue && t != null) t.value = false;
            mValue = value;
            UIToggle prev = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = prev;
        }
    }
    void OnClick() { if (enabled) value = group != 0 ? true : !mValue; }
}

public class UISlider : UIWidget
{
    [SerializeField] float mValue = 1f;
    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UIInput : MonoBehaviour
{
    [SerializeField] string mValue = "";
    public string value { get { return mValue; } set { mValue = value ?? ""; } }
}

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;
    public bool hideInactive = true;
    public bool repositionNow;
    /// <summary>Places the children (the active ones when hideInactive) in cells, in child order.</summary>
    public void Reposition()
    {
        repositionNow = false;
        int i = 0;
        foreach (Transform t in transform)
        {
            if (hideInactive && !t.gameObject.activeSelf) continue;
            int line = maxPerLine > 0 ? i / maxPerLine : 0, cell = maxPerLine > 0 ? i % maxPerLine : i;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * cell, -cellHeight * line, t.localPosition.z)
                : new Vector3(cellWidth * line, -cellHeight * cell, t.localPosition.z);
            i++;
        }
    }
    void Start() { Reposition(); }
    void Update() { if (repositionNow) Reposition(); }
}

public class UIScrollView : MonoBehaviour
{
    public Vector2 dragAmount { get; private set; }
    /// <summary>
    /// Only the two clamped values are stored here, and the updateScrollbars argument is ignored.
    /// In NGUI, SetDragAmount moves the panel's content to that place.
    /// </summary>
    public void SetDragAmount(float x, float y, bool updateScrollbars) { dragAmount = new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y)); }
    /// <summary>
    /// These do nothing in this stub, unlike NGUI, where they bring the attached scrollbars and the
    /// content position in line with each other.
    /// </summary>
    public void UpdateScrollbars() { }
    public void UpdateScrollbars(bool recalculateBounds) { }
    public void UpdatePosition() { }
}

public class UITextList : MonoBehaviour
{
    public int paragraphHistory = 50;
    readonly List<string> mLines = new List<string>();
    public IList<string> lines { get { return mLines.AsReadOnly(); } }
    public void Add(string text)
    {
        mLines.Add(text);
        while (mLines.Count > paragraphHistory) mLines.RemoveAt(0);
    }
    public void Clear() { mLines.Clear(); }
}

public class UISpriteAnimation : MonoBehaviour
{
    [NonSerialized] bool mActive = true;
    public bool isPlaying { get { return enabled && mActive; } }
    public void Play() { mActive = true; enabled = true; }
    public void Pause() { mActive = false; }
    /// <summary>
    /// Here this only resumes playing and leaves the sprite as it is. In NGUI it also goes back to
    /// the first frame and sets that sprite.
    /// </summary>
    public void ResetToBeginning() { mActive = true; }
}

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }
    public Style style = Style.Once;
    public float duration = 1f;
    public float delay;
    /// <summary>As in the kit, UI tweens run on real time unless told otherwise, so they go on while the game is paused.</summary>
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    [NonSerialized] float mFactor;
    [NonSerialized] float mDirection = 1f;
    [NonSerialized] float mDelayLeft = -1f;


    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }
    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
        mDelayLeft = delay;
        Update();
    }
    public void ResetToBeginning()
    {
        mFactor = mDirection < 0 ? 1f : 0f;
        mDelayLeft = delay;
        Sample(mFactor, false);
    }
    public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
    public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }

    void Update()
    {
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (mDelayLeft > 0f) { mDelayLeft -= dt; return; }
        float step = duration > 0f ? dt / duration : 1f;
        mFactor += step * mDirection;
        bool finished = false;
        if (style == Style.Loop) { if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor); }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -mDirection; }
            else if (mFactor < 0f) { mFactor = -mFactor; mDirection = -mDirection; }
        }
        else if (mFactor >= 1f || mFactor <= 0f)
        {
            mFactor = Mathf.Clamp01(mFactor);
            finished = true;
        }
        Sample(mFactor, finished);
        if (!finished) return;
        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    /// <summary>
    /// The factor is only clamped before OnUpdate, so every tween here runs linearly. NGUI passes
    /// it through the tweener's method and animationCurve first.
    /// </summary>
    public void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }
    protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    public float value
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) return w.alpha;
            UIPanel p = GetComponent<UIPanel>();
            return p != null ? p.alpha : 1f;
        }
        set
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) w.alpha = value;
            UIPanel p = GetComponent<UIPanel>();
            if (p != null) p.alpha = value;
        }
    }
    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }
    protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;
    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
    protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }
    protected override void OnUpdate(float factor, bool isFinished) { value = Quaternion.Euler(from * (1f - factor) + to * factor); }
}

public static class NGUITools
{
    /// <summary>A copy of the prefab as the last child of parent, at the parent's origin and on its layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        if (parent != null) { go.transform.SetParent(parent.transform, false); go.layer = parent.layer; }
        return go;
    }
    public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
    public static void Destroy(UnityEngine.Object obj) { if (obj != null) UnityEngine.Object.Destroy(obj); }
}
