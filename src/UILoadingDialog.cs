using UnityEngine;

/// <summary>
/// Loading screen: a progress bar and a tip. It is built once and kept; while it shows, the game
/// counts as loading.
/// </summary>
public class UILoadingDialog : MonoBehaviour {
    UISlider _ProgressLoading;
    UILabel _LabelTips;

    void Awake () {
        Transform t = this.transform.FindChild("ProgressLoading");
        _ProgressLoading = t.GetComponent<UISlider>();
        t = this.transform.FindChild("LabelTips");
        _LabelTips = t.GetComponent<UILabel>();
    }

    /// <summary>
    /// The boot load shows a tip, a run's load a joke.
    /// </summary>
    public void InitInfo(bool isTip)
    {
        _LabelTips.text = LoadingManager.Instance().GetRandomTipsStr(isTip);
    }

    /// <summary>
    /// Progress from 0 to 1; more than 1 shows a full bar.
    /// </summary>
    public void SetLoadingProcess(float process)
    {
        _ProgressLoading.value = process;
    }
}
