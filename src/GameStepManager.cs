/*
 * A scene component owns the registered game steps, runs the current one each frame and switches
 * steps when a new type is requested. A requested change is stored and applied at the start of the
 * next Update, or at once when asked. Switching leaves the old step, clears dialogs and cached
 * assets, unloads unused resources and then enters the new step.
 */
using System.Collections.Generic;

using UnityEngine;
using VFS;

public class GameStepManager : MonoBehaviour
{
  private static GameStepManager _instance = null; // 实例

  private GameStepBase m_curStep;
  /// <summary>
  /// Both type fields start at the enum's default value, so no step runs until SetNextStep asks for
  /// a different type.
  /// </summary>
  private ObjectType m_curObjectType;
  private ObjectType m_NextObjectType;
  private Dictionary<ObjectType,GameStepBase> m_steps = new Dictionary<ObjectType,GameStepBase>();

  public static GameStepManager Instance() //获得实例
  {
    return _instance;
  }

  private void Awake()
  {
    _instance = this;

    RegisterGameStep( ObjectType.GAMESTEP_LOGIN, new GameStepLogin() );
    RegisterGameStep( ObjectType.GAMESTEP_ROLESELECT, new GameStepSelect() );
    RegisterGameStep( ObjectType.GAMESTEP_PLAY, new GameStepPlay() );
  }

  void Start()
  {

  }

  // Update is called once per frame
  void Update()
  {
    CheckChangeStep();

    if ( m_curStep != null )
    {
      m_curStep.Update(Time.deltaTime);
    }
  }

  public void RegisterGameStep(ObjectType type, GameStepBase gameStep)
  {
    m_steps[type] = gameStep;
  }

  public void SetNextStep(ObjectType type, bool isImmediate)
  {
    m_NextObjectType = type;
    
    if (isImmediate)
    {
      CheckChangeStep();
    }
  }

  public ObjectType GetCurrentStep()
  {
    return m_curObjectType;
  }

  private void CheckChangeStep()
  {
    if (m_curObjectType == m_NextObjectType)
    {
      return;
    }

    if (m_curStep != null)
    {
      DebugManager.Instance().Log(m_curStep.GetStepName() + ".OnLeave()");
      m_curStep.OnLeave();
    }
    
    m_curObjectType = m_NextObjectType;
    // The dictionary indexer throws for a type that was never registered, so every requested type
    // needs a RegisterGameStep call first.
    m_curStep = m_steps[m_curObjectType];
    
    GUIManager.Instance().ClearDialog();
    InfiniteAssetManager.Instance().Clear(m_curObjectType);
    Resources.UnloadUnusedAssets();
    
    if (m_curStep != null)
    {
      DebugManager.Instance().Log(m_curStep.GetStepName() + ".OnEnter()");
      m_curStep.OnEnter();
    }
  }
}
