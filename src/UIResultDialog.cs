/*
 * Fills the end-of-run screen from PlayLogic and the current role, and sends its three buttons
 * back to PlayLogic. Awake caches the widgets and builds two parallel lists, one icon and one name
 * per loot slot found under PanelLoot, so index i of both lists always refers to the same slot.
 * ShowResultInfo and UpdateRoleExp are separate public calls, so the experience bar can be redrawn
 * without touching the score or the loot.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Result of a run: distance, score and coins with their bonuses, the loot of the magic boxes and
/// the role's level and experience.
/// </summary>
public class UIResultDialog : MonoBehaviour {
    UIButton _BtnReplay;
    UIButton _BtnBack;
    UIButton _BtnHome;
    UILabel _LabelDistance;
    UILabel _LabelScore;
    UILabel _LabelScoreBonus;
    UILabel _LabelCoin;
    UILabel _LabelCoinBonus;
    UILabel _LabelLevel;
    UISlider _ProgressExp;
    List<UISprite> _ListLootIcon;
    List<UILabel> _ListLootName;

    void Awake () {
        Transform t = this.transform.FindChild("BtnReplay");
        _BtnReplay = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnReplay.onClick, onBtnReplayClick);
        t = this.transform.FindChild("BtnBack");
        _BtnBack = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnBack.onClick, onBtnBackClick);
        t = this.transform.FindChild("BtnHome");
        _BtnHome = t.GetComponent<UIButton>();
        EventDelegate.Add(_BtnHome.onClick, onBtnHomeClick);
        t = this.transform.FindChild("SpriteInfo/LabelDistance");
        _LabelDistance = t.GetComponent<UILabel>();
        t = this.transform.FindChild("SpriteInfo/LabelScore");
        _LabelScore = t.GetComponent<UILabel>();
        t = this.transform.FindChild("SpriteInfo/LabelScoreBonus");
        _LabelScoreBonus = t.GetComponent<UILabel>();
        t = this.transform.FindChild("SpriteInfo/LabelCoin");
        _LabelCoin = t.GetComponent<UILabel>();
        t = this.transform.FindChild("SpriteInfo/LabelCoinBonus");
        _LabelCoinBonus = t.GetComponent<UILabel>();
        t = this.transform.FindChild("SpriteRole/LabelLevel");
        _LabelLevel = t.GetComponent<UILabel>();
        t = this.transform.FindChild("SpriteRole/ProgressExp");
        _ProgressExp = t.GetComponent<UISlider>();

        _ListLootIcon = new List<UISprite>();
        _ListLootName = new List<UILabel>();
        t = this.transform.FindChild("PanelLoot");
        // The slot count is PanelLoot's child count, and each child must be named Loot0, Loot1 and
        // so on, each with a LabelName child. With 3 children it looks up Loot0 to Loot2. A child
        // with any other name makes FindChild give null, and Awake throws.
        for (int i = 0; i < t.childCount; i++)
        {
            _ListLootIcon.Add(t.FindChild("Loot" + i).GetComponent<UISprite>());
            _ListLootName.Add(t.FindChild("Loot" + i + "/LabelName").GetComponent<UILabel>());
        }
    }

    /// <summary>
    /// Score and coins are shown with their bonuses in, and the bonuses on their own beside them.
    /// </summary>
    public void ShowResultInfo()
    {
        PlayLogic play = PlayLogic.Instance();
        _LabelDistance.text = play.GetCurDistance().ToString() + "M";
        // With a base score of 1200 and an extra score of 300, the score label reads 1500 and the
        // bonus label reads +300. Coins work the same way.
        _LabelScore.text = (play.GetBaseScore() + play.GetExScore()).ToString();
        _LabelScoreBonus.text = "+" + play.GetExScore().ToString();
        _LabelCoin.text = (play.GetBaseCoin() + play.GetExCoin()).ToString();
        _LabelCoinBonus.text = "+" + play.GetExCoin().ToString();

        List<LootAward> loots = play.GetLootAwards();
        // The loop runs over the slots, not the loot. With 4 slots and 2 awards, slots 2 and 3 are
        // hidden; with more awards than slots, the extra ones are not shown. Each name label sits
        // under its icon, so hiding the icon hides the name too.
        for (int i = 0; i < _ListLootIcon.Count; i++)
        {
            bool hasLoot = i < loots.Count;
            _ListLootIcon[i].gameObject.SetActive(hasLoot);
            if (hasLoot)
            {
                _ListLootIcon[i].spriteName = loots[i].GetIcon();
                _ListLootName[i].text = LootTemplate.GetName(loots[i].type, loots[i].id, loots[i].count);
            }
        }
    }

    /// <summary>
    /// The bar is the experience towards the next level; without a next level it is full.
    /// </summary>
    public void UpdateRoleExp()
    {
        RoleInstData role = RoleDataManager.Instance().GetCurRoleInst();
        _LabelLevel.text = role.Level.ToString();
        // This looks up the role's current Level with kind 2, unlike the star lookups elsewhere,
        // which use StarLevel.
        RoleLevelUp next = RoleLevelUpData.Instance().GetRoleUpTemp(role.Job, role.Level, 2);
        // With 30 Exp and a ConsumeValue1 of 120 the bar reads 0.25. A missing template or a cost
        // of 0 gives a full bar instead of dividing by zero, and the slider clamps any value over
        // 1.
        _ProgressExp.value = next != null && next.ConsumeValue1 > 0 ? (float)role.Exp / next.ConsumeValue1 : 1f;
    }

    private void onBtnReplayClick()
    {
        // Only Replay hides this dialog itself. Back and Home leave the dialog as it is and call
        // PlayLogic only.
        this.gameObject.SetActive(false);
        PlayLogic.Instance().Replay();
    }

    private void onBtnBackClick()
    {
        PlayLogic.Instance().GameOver();
    }

    private void onBtnHomeClick()
    {
        PlayLogic.Instance().BackToLogin();
    }
}
