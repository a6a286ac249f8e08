/*
 * The role select step registers only the player select logic singleton and leaves updating, entry
 * and exit to the base class.
 */
using UnityEngine;

public class GameStepSelect : GameStepBase
{
  public GameStepSelect()
  {
    AddLogic( PlayerSelectLogic.Instance() );
  }

  public override void Update(float dTime)
  {
    base.Update(dTime);
  }

  public override string GetStepName()
  {
    return "GameStepSelect";
  }

  //called when change game step.
  public override void OnEnter()
  {
    base.OnEnter();
  }
  
  public override void OnLeave()
  {
    base.OnLeave();
  }
}
