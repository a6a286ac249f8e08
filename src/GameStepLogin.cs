/*
 * The login step registers the login, mall, pet and benefit wheel logic singletons and otherwise
 * leaves all behaviour to the base class.
 */
using UnityEngine;

public class GameStepLogin : GameStepBase
{
  public GameStepLogin()
  {
    // The order of these calls sets the order of their Init, Update and Clear calls.
    AddLogic( LoginLogic.Instance() );
    AddLogic( MallLogic.Instance() );
    AddLogic( PetLogic.Instance() );
    AddLogic( BenefitWheelLogic.Instance() );
  }

  public override void Update(float dTime)
  {
    base.Update(dTime);
  }

  public override string GetStepName()
  {
    return "GameStepLogin";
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
