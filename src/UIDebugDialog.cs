using UnityEngine;

/// <summary>
/// Developer log: every DebugManager line, kept whether the dialog shows or not.
/// </summary>
public class UIDebugDialog : MonoBehaviour {
    UITextList _TextLog;

    void Awake () {
        Transform t = this.transform.FindChild("TextLog");
        _TextLog = t.GetComponent<UITextList>();
    }

    public void AddText(string text)
    {
        _TextLog.Add(text);
    }
}
