/*
 * The play step registers the play and quest logic singletons and defers everything else to the
 * base class, so they update in that order.
 */
using UnityEngine;

public class GameStepPlay : GameStepBase
{
  public GameStepPlay()
  {
    AddLogic( PlayLogic.Instance() );
    AddLogic( QuestLogic.Instance() );
  }

  public override void Update(float dTime)
  {
    base.Update(dTime);
  }

  public override string GetStepName()
  {
    return "GameStepPlay";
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
