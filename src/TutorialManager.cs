/*
 * A scene singleton drives tutorial guides described by GuideTriggerTemplate records.
 * TriggerConditionHappen matches templates to game conditions, starts guides whose condition is
 * met and records finished ones as bits in the player's tutorial flag. Each guide action first
 * stores its template ID; if the tutorial dialog does not exist yet, it is loaded asynchronously
 * and the stored guide is resumed from the load callback. Button guides clone the target control
 * into the dialog and chain to the next template when the clone is clicked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour
{
  #region 成员属性
  /// <summary>
  /// Templates are looked up from this ID after the dialog loads, when the mask is clicked and in
  /// IsCurOperateWork, so it must be set before CreatTutorialDialog runs.
  /// </summary>
  int _ActiveTutorialGuidance = 0; //0无 其他为显示中的引导ID
  UITutorialDialog _TutorialDialog;
  string _TutorialDialogUrl;
  Transform _FocusObj;
  GameObject _GUIMask;
  #endregion

  private static TutorialManager _instance = null;
  public static TutorialManager Instance()
  {
    return _instance;
  }
  
  private void Awake()
  {
    _instance = this;
  }
  
  #region 创建组件
  void CreatTutorialDialog()
  {
    if (_TutorialDialog == null)
    {
      _TutorialDialogUrl = "media/UI/TutorialDialog.dat";
      
      List<string> urlList = new List<string>();
      urlList.Add("media/UI/Tutorial.dat");
      urlList.Add(_TutorialDialogUrl);
      
      VFS.AssetLoadManager.Instance().LoadAssets(ref urlList, AfterLoadingTempResource);
    }
    else
    {
      _TutorialDialog.gameObject.SetActive(true);
      GuideTriggerTemplate temp = GuideTriggerData.Instance().GetTemplate(_ActiveTutorialGuidance);
      if (temp == null)
      {
        GuideMapBoss();
        return;
      }
      ResumeGuideTemp(temp);
    }
  }

  //对话框创建后继续当前引导
  void ResumeGuideTemp(GuideTriggerTemplate temp)
  {
    if (temp.Action == 1)
    {
      AddTutorial(_ActiveTutorialGuidance);
    }
    else if (temp.Action == 3)
    {
      BeginStateMapTips(temp);
    }
    else if (temp.Action == 4)
    {
      NoticeStartOrEndTutorialPlayGuidance(temp);
    }
  }
  
  private void AfterLoadingTempResource(float progress)
  {
    if (progress >= 1.0f)
    {
      AssetBundle bundle = VFS.AssetBundleManager.Instance().GetAssetBundle(_TutorialDialogUrl);
      if (bundle != null)
      {
        GameObject dialog = GUIManager.Instance().AddDialogToUI(bundle, true);
        _TutorialDialog = dialog.AddComponent<UITutorialDialog>();
        DebugManager.Instance().Log("TutorialDialog CreatCompelete");
        GuideTriggerTemplate temp = GuideTriggerData.Instance().GetTemplate(_ActiveTutorialGuidance);
        if (temp == null)
        {
          GuideMapBoss();
          return;
        }
        ResumeGuideTemp(temp);
      }
    }
  }
  #endregion
  #region 地图引导 军事持续化 指引控对白 新手教程 状态 震惊！ @_@
  private void BeginStateMapTips(GuideTriggerTemplate temp)
  {
    // Play is paused before the dialog check, so the game stays paused while the dialog loads and
    // the tips are shown from the load callback.
    _ActiveTutorialGuidance = temp.ID;
    //暂停游戏
    PlayLogic.Instance().GuideMapPause();
    if (_TutorialDialog == null)
    {
      CreatTutorialDialog();
    }
    else
    {
      _TutorialDialog.gameObject.SetActive(true);
      _TutorialDialog.ShowMapTips(temp.ActionParam1, temp.PosX, temp.PosY);
    }
  }
  
  private void NoticeStartOrEndTutorialPlayGuidance(GuideTriggerTemplate temp)
  {
    _ActiveTutorialGuidance = temp.ID;
    
    if (_TutorialDialog == null)
    {
      CreatTutorialDialog();
    }
    else
    {
      _TutorialDialog.gameObject.SetActive(true);
      // ActionParam1 equal to 1 starts the guided play and records a start event; any other value
      // shows the end notice, records an end event and hides the dialog two seconds later.
      if (temp.ActionParam1 == 1)
      {
        _TutorialDialog.ShowNotice(true);
        //新手引导开始
        Umeng.Analytics.Event("tutorial_startguide");
      }
      else
      {
        _TutorialDialog.ShowNotice(false);
        StartCoroutine(HideTutorialDialog());
        //新手引导结束
        Umeng.Analytics.Event("tutorial_endguide");
      }
      
      // The ID is reset only in this branch: on the loading path it has to survive until the
      // callback resumes this action, which then clears it.
      _ActiveTutorialGuidance = 0;
    }
  }

  public void GuideMapBoss()
  {
    _ActiveTutorialGuidance = 0;
    
    if (_TutorialDialog == null)
    {
      CreatTutorialDialog();
    }
    else
    {
      _TutorialDialog.gameObject.SetActive(true);
      _TutorialDialog.ShowHead();
      StartCoroutine(GuideTime());
    }
  }
  
  IEnumerator GuideTime()
  {
    yield return new WaitForSeconds(GlobalValueData.Instance().ContinueTime);
    
    if (_TutorialDialog != null && _TutorialDialog.gameObject.activeSelf)
    {
      _TutorialDialog.ShowBossNotice();
      StartCoroutine(HideTutorialDialog());
    }
  }

  IEnumerator HideTutorialDialog()
  {
    yield return new WaitForSeconds(2);
    if (_TutorialDialog != null)
    {
      _TutorialDialog.gameObject.SetActive(false);
    }
  }
  
  public void CloseMapTutorial()
  {
    _ActiveTutorialGuidance = 0;
    if (_TutorialDialog != null)
    {
      _TutorialDialog.ShowNotice(true);
    }
  }
  
  /// <summary>
  /// 判断是否当前GUI操作应该工作
  /// </summary>
  /// <returns><c>true</c>, if cur operate work was ised, <c>false</c> otherwise.</returns>
  public bool IsCurOperateWork(int actionParam1)
  {
    // With no active guide, or one whose action is not 3, every operation is allowed; during an
    // action 3 guide with ActionParam1 2, only IsCurOperateWork(2) returns true.
    if (_ActiveTutorialGuidance == 0)
      return true;
    
    GuideTriggerTemplate temp = GuideTriggerData.Instance().GetTemplate(_ActiveTutorialGuidance);
    if (temp == null || temp.Action != 3 )
      return true;
    
    return temp.ActionParam1 == actionParam1;
  }

  #endregion
  #region 新手教程 1开启与关闭
  void StartGuideTemp(GuideTriggerTemplate temp)
  {
    // Action 1 is deferred one frame through ReadTutorialTemp; action 2 only sets the play logic's
    // guide status; action 7 sets the next quest ID from ActionParam1.
    switch (temp.Action)
    {
    case 3:
      BeginStateMapTips(temp);
      break;
    case 1:
      StartCoroutine(ReadTutorialTemp(temp.ID));
      break;
    case 2:
      PlayLogic.Instance().isGuideStatus = true;
      DebugManager.Instance().Log("新手地图引导开启");
      break;
    case 4:
      NoticeStartOrEndTutorialPlayGuidance(temp);
      DebugManager.Instance().Log("新手教程开启");
      break;
    case 5:
      PlayLogic.Instance().TutorialShowRelive();
      break;
    case 6:
      StartMapWarning(temp.ActionParam2);
      break;
    case 7:
      QuestLogic.Instance().NextQuestID = temp.ActionParam1;
      break;
    }
  }

  private void StartMapWarning(string actionParam2)
  {
    PlayLogic.Instance().isPlaying = false;
    // Play stops while the warning text from ActionParam2 is shown, and the confirm callback
    // resumes it whatever its argument.
    SystemNoticeManager.Instance().ShowNotice(actionParam2, EscapeLostConfirmFun, 1 );
  }

  //从逃离失败提示回来 false进入 true逃离
  private void EscapeLostConfirmFun( bool isBuy )
  {
    PlayLogic.Instance().isPlaying = true;
  }
  #endregion
  #region 新手教程 2触发条件
  //条件触发
  public void TriggerConditionHappen(int conditionID, int param1=0, string param2 = "null")
  {
    // The flag is read once here and read again after each recursive call below, because the
    // recursion can update the saved flag.
    int playerFlag = RoleDataManager.Instance().GetTutorialFlag();
    List<GuideTriggerTemplate> list = GuideTriggerData.Instance().GetConditionTemps(conditionID, true);
    for(int i = 0;i < list.Count; i++)
    {
      GuideTriggerTemplate temp = list[i];
      
      //如果新手教程列表里已有此turtoral则不重复存储
      if(FlagHasRecord(temp.ID, playerFlag))
        continue;
      
      // The default param2 is the literal text "null", so a call without param2 matches only
      // templates whose OnConditionParam2 is that text.
      if(temp.OnConditionParam1 == param1 && temp.OnConditionParam2 == param2)	
      {
        StartGuideTemp(temp);
      }
    }
    
    //OffHappen
    list = GuideTriggerData.Instance().GetConditionTemps(conditionID, false);
    // A matched off condition marks its template done: its bit is set and saved, then condition 4
    // is raised with the template ID as param1. Because the bit is set before recursing, the same
    // template is skipped on re-entry.
    for(int i = 0;i < list.Count;i ++)
    {
      GuideTriggerTemplate temp = list[i];
      
      //如果新手教程列表里已有此turtoral则不重复存储
      if(FlagHasRecord(temp.ID, playerFlag))
        continue;
      
      if(temp.OffConditionParam1 == param1 && temp.OffConditionParam2 == param2)	
      {
        SetFlagTutorial(temp.ID, ref playerFlag);
        RoleDataManager.Instance().UpdateTutorialFlag(playerFlag);
        TriggerConditionHappen(4, temp.ID);
        playerFlag = RoleDataManager.Instance().GetTutorialFlag();
      }
    }
    
  }
  
  static bool FlagHasRecord(int tempID, int playerFlag)
  {
    // C# masks an int shift count to its low five bits, so this equals the masked shift in
    // SetFlagTutorial: ID 5 is bit 0x20, and ID 37 shares that bit.
    return ((1 << tempID) & (playerFlag)) != 0;
  }
  
  private static void SetFlagTutorial(int tempID, ref int playerFlag)
  {
    playerFlag |= (1 << (tempID&0x1F));
  }
  #endregion
  #region 新手教程3动态添加新手指引界面  
  //读取动态指引
  private void AddTutorial(int tempID)
  {
    DebugManager.Instance().Log("Tutorial" + tempID);
    
    GuideTriggerTemplate temp = GuideTriggerData.Instance().GetTemplate(tempID);
    if (temp == null)
      return;
    
    // The target control is found from ActionParam2; when it is missing the guide is dropped and
    // the active ID is left unchanged.
    _FocusObj = GUIManager.Instance().GetGUIChild(temp.ActionParam2);
    if (_FocusObj == null)
    {
      DebugManager.Instance().Log("AddTutorial 对象不存在" + temp.ActionParam2);
      return;
    }
    _ActiveTutorialGuidance = tempID;
    
    if (_TutorialDialog == null)
    {
      CreatTutorialDialog();
    }
    else
    {
      _TutorialDialog.gameObject.SetActive(true);
      // The clone is first put under the target's parent so its copied local position, scale and
      // rotation mean the same thing; Unity's parent setter keeps its world placement when it then
      // moves under the dialog.
      _GUIMask = (GameObject.Instantiate(_FocusObj.gameObject) as GameObject);
      UIButton uiButton = _FocusObj.GetComponent<UIButton>();
      BoxCollider boxCollider = _FocusObj.GetComponent<BoxCollider>();
      
      _GUIMask.transform.parent = _FocusObj.parent;
      _GUIMask.transform.localPosition = _FocusObj.localPosition;
      _GUIMask.transform.localScale = _FocusObj.localScale;
      _GUIMask.transform.localRotation = _FocusObj.localRotation;
      
      _GUIMask.transform.parent = _TutorialDialog.transform;
      _FocusObj.gameObject.SetActive(false);
      
      Vector3 guiPos = GUIManager.Instance().GetGUIPos(_FocusObj);
      float posX = guiPos.x;
      float posY = guiPos.y;
      
      // The target must have a BoxCollider; its size is the highlighted area passed to ShowTips
      // along with the template's tip position.
      float colliderSizeX = boxCollider.size.x;
      float colliderSizeY = boxCollider.size.y;

      _TutorialDialog.ShowTips(posX,posY,colliderSizeX, colliderSizeY, temp.PosX,temp.PosY);
      
      UIButton maskuiButton = _GUIMask.GetComponent<UIButton>();
      // The clone gets the target's click handlers plus MaskOnclick, so clicking it performs the
      // real action and advances the guide.
      maskuiButton.onClick = uiButton.onClick;
      EventDelegate.Add(maskuiButton.onClick, MaskOnclick);
    }
  }
  
  private void MaskOnclick()
  {
    if (_FocusObj != null)
    {
      UIButton maskuiButton = _GUIMask.GetComponent<UIButton>();
      if (maskuiButton != null)
      {
        EventDelegate.Remove(maskuiButton.onClick, MaskOnclick);
      }
    }
    
    // Restores the target, destroys the clone and hides the dialog before chaining; a non-zero
    // NextID starts the next guide one frame later.
    _FocusObj.gameObject.SetActive(true);
    Destroy(_GUIMask);
    _TutorialDialog.gameObject.SetActive(false);
    
    GuideTriggerTemplate template = GuideTriggerData.Instance().GetTemplate(_ActiveTutorialGuidance);
    _ActiveTutorialGuidance = 0;
    
    if (template == null)
      return;
    
    if(template.NextID != 0)
    {
      StartCoroutine(ReadTutorialTemp(template.NextID));
    }
  }
  
  IEnumerator ReadTutorialTemp(int tempID)
  {
    yield return new WaitForEndOfFrame();
    AddTutorial(tempID);
  }
  
  public bool IsTutorialOpen()
  {
    return _TutorialDialog != null && _TutorialDialog.gameObject.activeSelf;
  }
  #endregion
}
