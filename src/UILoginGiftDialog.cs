using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Daily login gift: one row per login pack (children Gift0, Gift1, ...), today's marked; the
/// button takes today's pack.
/// </summary>
public class UILoginGiftDialog : MonoBehaviour {
    UIButton _BtnGet;
    List<UILabel> _ListLabelName;
    List<UISprite> _ListSpriteToday;

    void Awake () {
        Transform t = this.transform.FindChild("BtnGet");
        _BtnGet = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnGet.onClick, onBtnGetClick);

        _ListLabelName = new List<UILabel>();
        _ListSpriteToday = new List<UISprite>();
        for (int i = 0; i < GlobalValueData.Instance().loginpacks.Count; i++)
        {
            t = this.transform.FindChild("PanelGift/Gift" + i + "/LabelName");
            _ListLabelName.Add(t.GetComponent<UILabel>());
            t = this.transform.FindChild("PanelGift/Gift" + i + "/SpriteToday");
            _ListSpriteToday.Add(t.GetComponent<UISprite>());
        }
        InitInfo();
    }

    /// <summary>
    /// Today's pack is the one after those already taken; past the last one the last repeats.
    /// </summary>
    void InitInfo()
    {
        List<int> packs = GlobalValueData.Instance().loginpacks;
        int today = Mathf.Min(RoleDataManager.Instance().GetTodayGiftCount(), packs.Count - 1);
        for (int i = 0; i < packs.Count; i++)
        {
            _ListLabelName[i].text = ItemData.Instance().GetTemplate(packs[i]).Name;
            _ListSpriteToday[i].gameObject.SetActive(i == today);
        }
    }

    private void onBtnGetClick()
    {
        LoginLogic.Instance().LoginGiftGet();
    }
}
