/*
 * A game step holds an ordered list of logic objects and forwards each frame update, the entry
 * call and the exit call to every one of them in the order they were added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameStepBase
{
  /// <summary>
  /// Stays null until AddLogic first runs; Update, OnEnter and OnLeave iterate it directly, so a
  /// step that never adds a logic would throw there.
  /// </summary>
  protected List<LogicBase> m_LogicList = null; // logic列表

  public GameStepBase()
  {

  }

  public virtual void Update(float dTime)
  {
    foreach(LogicBase logic in m_LogicList)
    {
      logic.Update(dTime);
    }
  }
  
  public virtual string GetStepName()
  {
    return "GameStepBase";
  }
  
  protected void AddLogic(LogicBase newLogic)
  {
    if (newLogic == null)
    {
      Debug.LogError("空的Logic");
    }
    
    if (m_LogicList == null)
    {
      m_LogicList = new List<LogicBase>();
    }
    
    m_LogicList.Add(newLogic);
  }
  
  //called when change game step.
  public virtual void OnEnter()
  {
    foreach(LogicBase logic in m_LogicList)
    {
      // Each Init is wrapped on its own, so one failing logic is logged and the others still
      // initialise.
      try
      {
        logic.Init();
      }
      catch (Exception e)
      {
        Debug.LogError("LogicInit 出现异常 " + e.Message + " " + logic);
      }
    }
  }

  public virtual void OnLeave()
  {

    foreach(LogicBase logic in m_LogicList)
    {
      try
      {
        logic.Clear();
      }
      catch (Exception e)
      {
        Debug.LogError("Clear 出现异常 " + e.Message + " " + logic);
      }
    }
  }
}
