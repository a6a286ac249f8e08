/*
 * An achievement list dialog fills a grid with one item per achievement template, creating item
 * objects on demand and reusing them on later refreshes. Its get button opens the gift dialog
 * through AchievementManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIAchievementDialog : MonoBehaviour
{
  private UIButton _BtnClose;
  private UIButton _BtnGet;
  private UIGrid _GridAchievement;
  
  /// <summary>
  /// The list only grows and items are never removed, so it always holds at least as many entries
  /// as the largest template count shown so far.
  /// </summary>
  private List<UIAchievementItem> _ListItems;

  public UIAchievementDialog()
  {
  }

  private void Awake()
  {
    Transform obj;
    
    obj = transform.FindChild("BtnClose");
    _BtnClose = obj.GetComponent<UIButton>();
    EventDelegate.Add(_BtnClose.onClick, onBtnCloseClick);
    
    obj = transform.FindChild("BtnGet");
    _BtnGet = obj.GetComponent<UIButton>();
    EventDelegate.Add(_BtnGet.onClick, onBtnGetClick);
    
    obj = transform.FindChild("SpriteInfo/ScrollView/Grid");
    _GridAchievement = obj.GetComponent<UIGrid>();

    _ListItems = new List<UIAchievementItem>();
  }

  private void AddItem()
  {
    int showCount = _GridAchievement.transform.childCount;
    
    AssetBundle itemAsset = VFS.AssetBundleManager.Instance().GetAssetBundle(AchievementManager.Instance()._achievementItemUrl);
    // The item bundle must already be loaded under AchievementManager's item URL; its main asset
    // is instantiated under the grid.
    GameObject item = NGUITools.AddChild(_GridAchievement.gameObject, (GameObject)itemAsset.mainAsset);
    item.name = "AchievementItem" + showCount;
    UIAchievementItem achievementitem = item.AddComponent<UIAchievementItem>();
    item.SetActive(true);

    _ListItems.Add(achievementitem);
  }

  public void InitInfo()
  {
    Dictionary<int, AchievementTemplate> AchievementList = AchievementData.Instance().GetData();

    int count = 0;

    foreach(var item in AchievementList)
    {
      if(count >= _ListItems.Count)
      {
        AddItem();
      }

      _ListItems[count].InitInfo(item.Value);
      count ++;
    }

    // Asks the grid to lay out its children again, since items may have been added.
    _GridAchievement.repositionNow = true;
  }

  void onBtnCloseClick()
  {
    gameObject.SetActive(false);
  }

  void onBtnGetClick()
  {
    AchievementManager.Instance().ShowGiftDialog();
  }
}
