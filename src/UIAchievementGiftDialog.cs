/*
 * A gift dialog shows the current achievement score and up to six reward panels, each marked by
 * whether the score reaches its threshold and whether its gift was already taken. Clicking a panel
 * asks AchievementManager for the gift at that panel's index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIAchievementGiftDialog : MonoBehaviour
{
  private UIButton _BtnClose;
  private UIButton _BtnBack;
  
  private UILabel _LabelScore;

  private List<UIPanel> _ListPanel;
  private List<UISprite> _ListNotice;

  public UIAchievementGiftDialog()
  {
  }

  private void Awake()
  {
    Transform obj;
    
    obj = transform.FindChild("BtnClose");
    _BtnClose = obj.GetComponent<UIButton>();
    EventDelegate.Add(_BtnClose.onClick, onBtnClose);
    
    obj = transform.FindChild("BtnBack");
    _BtnBack = obj.GetComponent<UIButton>();
    EventDelegate.Add(_BtnBack.onClick, onBtnClose);

    obj = transform.FindChild("SpriteScore/LabelScore");
    _LabelScore = obj.GetComponent<UILabel>();

    _ListPanel = new List<UIPanel>();
    _ListNotice = new List<UISprite>();

    // Panels PanelItem0 to PanelItem5 must exist, each with a SpriteFinishNotice child; list index
    // i matches gift template index i.
    for(int i = 0; i < 6; i ++)
    {
      obj = transform.FindChild("PanelItem" + i);
      UIEventListener.Get(obj.gameObject).onClick = onBoxClick;
      _ListPanel.Add(obj.GetComponent<UIPanel>());

      obj = transform.FindChild("PanelItem" + i +"/SpriteFinishNotice");
      _ListNotice.Add(obj.GetComponent<UISprite>());
    }
  }

  void onBtnClose()
  {
    gameObject.SetActive(false);
  }

  public void InitInfo()
  {
    int curScore = AchievementManager.Instance().GetCurScore();
    _LabelScore.text = curScore.ToString();

    List<AchievementGiftTemp> list = AchievementGiftData.Instance().GetData();

    for(int i = 0; i < list.Count; i ++)
    {
      // Templates beyond the six panels are skipped.
      if(i >= _ListPanel.Count)
        continue;

      AchievementGiftTemp tmp = list[i];

      // Example: with a score of 120, a template needing 100 is finished and one needing 150 is
      // not.
      bool isFinished = (tmp.AchievementValue <= curScore);

      bool isGot = AchievementManager.Instance().IsGiftGot(i);
      InitPanelItem(_ListPanel[i], i, isFinished, isGot);
    }
  }

  private void InitPanelItem(UIPanel panel, int index, bool isFinished, bool isGotGift)
  {
    Transform obj = panel.transform.FindChild("SpriteFinishBG");
    UISprite bg = obj.GetComponent<UISprite>();

    obj = panel.transform.FindChild("BtnIcon");
    UIButton btnIcon = obj.GetComponent<UIButton>();
    // The icon button is enabled only while the threshold is unmet; the background, notice sprite
    // and grey panel reflect the finished and taken states.
    btnIcon.isEnabled = !isFinished; // 如果isFinished从而判断按钮能否点击

    bg.spriteName = isFinished? "bg_finished" : "BG_13";

    _ListNotice[index].gameObject.SetActive(isFinished);
    
    GUIManager.Instance().SetGray(panel, isGotGift);
  }

  void onBoxClick(GameObject obj)
  {
    UIPanel panel = obj.GetComponent<UIPanel>();
    // The index is the panel's position in _ListPanel; a click on an object not in the list gives
    // -1 and is ignored.
    int index = _ListPanel.IndexOf(panel);
    
    if(index >= 0)
    {
      AchievementManager.Instance().GetAchievementGift(index);
    }
  }
}
