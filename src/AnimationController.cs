/*
 * Drives a character's animations through one of two back ends chosen by useMecanim: an Animator
 * fed one-frame bool pulses, or a legacy Animation component whose clips are cross-faded. Init
 * must run first. On the legacy path it copies each action's clip settings from RoleActData into
 * the clips and fills a fade-time table, which every legacy play call then indexes by action id.
 * Except for run, each play call asks RoleActData for a random clip name of its action id. While
 * riding or flying, most action calls return at once, and PauseGame scales all playback to zero
 * and back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class AnimationController : MonoBehaviour {
	/// <summary>
	/// Callback handed to OpenTurn; on the legacy path it is invoked once the turn clip's length
	/// has elapsed.
	/// </summary>
	public delegate   void  TurnOvere ();
	
	
	public bool useMecanim;
	protected Animation _animaiton;
	
	protected Animator _animator;
    private bool isRide;
    private bool mInit = false;
	/// <summary>
	/// Action ids, matched against RoleActData types and used as keys of the fade table; being
	/// public fields, their values can be changed per instance in the inspector.
	/// </summary>
	public int  ACT_STAND_01=1 ;
	public int  ACT_SPEC_STAND_01=2 ;
	public int  ACT_APPEAR_01=3;
	public int  ACT_SPECRUN_01=4 ;
	public int  ACT_LEFTMOVE_01=5 ;
	public int  ACT_RIGHTMOVE_01=6 ;
	public int  ACT_JUMP_01=7 ;
	public int  ACT_ROLL_01=8 ;
	public int  ACT_RIDE_01=9 ;
	public int  ACT_BOUNCE_01=10 ;
	public int  ACT_WOUND_01=11 ;
	public int  ACT_DEAD_01=12 ;
	public int  ACT_SWITCH_01=13 ;
	public int  ACT_DROP_01=14 ;
	public int  ACT_RUN_01 =15;
	public int ACT_RIDE_02=16;
	public int ACT_LEAVE_01=17;
	public int ACT_OPEN_STAND_01=18;
	public int ACT_OPEN_TURN_01=19;

	/// <summary>
	/// Highest action id CalcFadeTime scans, inclusive; ids above it get no clip settings and no
	/// fade entry.
	/// </summary>
	public int _animationCount=20;	
	/// <summary>
	/// Fade seconds per action id, filled by CalcFadeTime and read by every legacy play call.
	/// </summary>
	private Dictionary< int , float > _fadeTimeTable=new Dictionary<int , float>();
	/// <summary>
	/// Clip speeds saved by PauseGame when pausing, keyed by state name, and emptied on resume.
	/// </summary>
	private Dictionary< string , float > _pausedSpeeds=new Dictionary<string , float>();
	private string runActName="Act_Run_01";
	/// <summary>
	/// Configured play speed of the run clip, the base that setRunSpeed multiplies.
	/// </summary>
	private float runAnimSpeed;
	public float runTransitionTime=0.2f;
	public void Init()
	{
		// Later calls return at once, so the setup and the fade table are built once per
		// component.
		if (mInit)
		{
			return;
		}
		
		mInit = true;
		if (useMecanim)
		{
			_animator = GetComponent<Animator>();
		}
		else
		{
            _animaiton = animation;
            CalcFadeTime();      
		}
    }
    
    private void CalcFadeTime()
    {
        for (int i = 1; i <= _animationCount; i++)
        {
            List<RoleActTemplate> list = RoleActData.Instance().GetDataByType(i);
            // A null list means the id has no templates, so it gets no fade entry.
            if (list == null)
            {
                continue;
            }
            foreach (RoleActTemplate temp in list)
            {
                // A template naming a clip the component lacks is logged and skipped, so it adds
                // neither clip settings nor a fade time.
                if (_animaiton[temp.FileName] == null)
                {
                    DebugManager.Instance().Log("没有该动作:" + temp.FileName);
                    continue;
                }

                _animaiton[temp.FileName].speed = temp.PlaySpeed;
                if (temp.FileName == runActName)
                {
                    runAnimSpeed = temp.PlaySpeed;
                }
                _animaiton[temp.FileName].wrapMode = GetWrapMode(temp.WrapMode);
                _animaiton[temp.FileName].layer = temp.Layer;
                float time;
                // Only the first loaded template of an id sets its fade time; later ones still get
                // speed, wrap mode and layer. FadeTime is in milliseconds plus 0.01 s, e.g. 200
                // gives 0.21 s.
                if (_fadeTimeTable.TryGetValue(i, out time))
                {
                    continue;
                }

                _fadeTimeTable.Add(i, temp.FadeTime / 1000.0f + 0.01f);
            }
        }
    }

	private WrapMode GetWrapMode(int type){
		
		WrapMode MODE=WrapMode.Loop;
		// 0 and 3 give Loop, 1 gives Once and 2 gives ClampForever; any other value keeps the Loop
		// default.
		switch (type) {
		
		case 0:
			
			MODE=WrapMode.Loop;
			break;
			
		case 1:
			
			MODE=WrapMode.Once;
			break;
			
		case 2:
			
			MODE=WrapMode.ClampForever;
			break;
		case 3:
			
			MODE=WrapMode.Loop;
			break;
			
		}
		return MODE;
	}

	private string GetRandomActName(int type){
		return RoleActData.Instance().GetRandomAct(type);
	}

	public  void run(){
		if (isRide)
		{
			return;
		}
		
		if (!useMecanim)
		{
			// Plays the fixed run clip with the run entry's fade time, so that id must have a loaded
			// clip.
			_animaiton.CrossFade(runActName, _fadeTimeTable[ACT_RUN_01], PlayMode.StopAll);
		}
	}

	public  void Appear(){
		if (isRide)
		{
			return;
		}
		
		if (!useMecanim)
		{
			// Without PlayMode.StopAll the cross-fade uses Unity's default and stops only clips on
			// the same layer, so clips on other layers keep playing.
			_animaiton.CrossFade(GetRandomActName(ACT_APPEAR_01), _fadeTimeTable[ACT_APPEAR_01]);
		}
	}

	public  void Leave(){
		if (isRide)
		{
			return;
		}
		
		if (!useMecanim)
		{
			_animaiton.CrossFade(GetRandomActName(ACT_LEAVE_01), _fadeTimeTable[ACT_LEAVE_01], PlayMode.StopAll);
		}
	}
	public  void SpecRun(){
		if (isRide)
		{
			return;
		}

		if (!useMecanim)
		{
			_animaiton.CrossFade(GetRandomActName(ACT_SPECRUN_01), _fadeTimeTable[ACT_SPECRUN_01]);
		}
	}

	/// <summary>
	/// The legacy path treats val as a multiplier on the configured run speed, e.g. 1.5 with
	/// PlaySpeed 0.8 gives 1.2. The Mecanim path passes val as the Speed parameter.
	/// </summary>
	public void setRunSpeed(float val){
		if (isRide)
		{
			return;
		}
		
		if (useMecanim)
		{
			_animator.SetFloat("Speed", val);
		}
		else
		{
			_animaiton[runActName].speed = val*runAnimSpeed;
		}
	}

	public  void jump(){
		if (isRide)
		{
			return;
		}
		
		if (useMecanim)
		{
			StartCoroutine(Play(GetRandomActName(ACT_JUMP_01)));
		}
		else
		{
			// Every clip is stopped first, so the jump fades in from nothing rather than blending
			// with whatever was playing.
			_animaiton.Stop();
			_animaiton.CrossFade(GetRandomActName(ACT_JUMP_01), _fadeTimeTable[ACT_JUMP_01]);
		}
	}

	public  void Bounce(){
		if (isRide)
		{
			return;
		}
		
		if (useMecanim)
		{
			StartCoroutine(Play(GetRandomActName(ACT_BOUNCE_01)));
		}
		else
		{
			_animaiton.Stop();
			_animaiton.CrossFade(GetRandomActName(ACT_BOUNCE_01), _fadeTimeTable[ACT_BOUNCE_01]);
		}
	}

	public  void leftJump(){
		if (isRide) 
		{
			return;
		}
		
		if (useMecanim)
		{
			StartCoroutine(Play(GetRandomActName(ACT_LEFTMOVE_01)));
		}
		else
		{
			_animaiton.CrossFade(GetRandomActName(ACT_LEFTMOVE_01), _fadeTimeTable[ACT_LEFTMOVE_01]);
		}
	}

	public  void rightJump(){
		if (isRide) 
		{
			return;
		}
		
		if (useMecanim)
		{
			StartCoroutine(Play(GetRandomActName(ACT_RIGHTMOVE_01)));
		}
		else
		{
			_animaiton.CrossFade(GetRandomActName(ACT_RIGHTMOVE_01), _fadeTimeTable[ACT_RIGHTMOVE_01]);
		}
	}

	public  void slide(bool closeDust=false){
		if (isRide) 
		{
			return;
		}
		
		if (useMecanim)
		{
			StartCoroutine(Play(GetRandomActName(ACT_ROLL_01)));
		}
		else
		{
			_animaiton.CrossFade(GetRandomActName(ACT_ROLL_01), _fadeTimeTable[ACT_ROLL_01]);
			// With closeDust set, closeDustLater stops all legacy clips 0.6 s later, even if
			// another action has started in the meantime.
			if (closeDust)
			{
				StartCoroutine(closeDustLater());
			}
		}
	}

	IEnumerator closeDustLater(){
		yield return new WaitForSeconds(0.6f);
		_animaiton.Stop();
	}

	public void OpenStand(){
		if (isRide)
		{
			return;
		}
		
		if (useMecanim)
		{
			StartCoroutine(Play(GetRandomActName(ACT_OPEN_STAND_01)));
			
		}
		else
		{
			_animaiton.CrossFade(GetRandomActName(ACT_OPEN_STAND_01), _fadeTimeTable[ACT_OPEN_STAND_01], PlayMode.StopAll);
		}
	}

	TurnOvere mOpenTurnOver;
	public void OpenTurn(TurnOvere handler){
		// The handler is stored before the ride check, so a call made while riding still replaces
		// an earlier handler. On the Mecanim path no timer starts here.
		mOpenTurnOver = handler;
		if (isRide)
		{
			return;
		}
		
		if (useMecanim)
		{
			StartCoroutine(Play(GetRandomActName(ACT_OPEN_TURN_01)));
			
		}
		else
		{
			// The wait is the length of the clip that plays.
			string actName = GetRandomActName(ACT_OPEN_TURN_01);
			_animaiton.CrossFade(actName, _fadeTimeTable[ACT_OPEN_TURN_01], PlayMode.StopAll);
			StartCoroutine(ExecAfter(_animaiton[actName].length));

		}
	}

	/// <summary>
	/// Invokes whichever handler is stored when the wait ends, then clears it, so a handler
	/// replaced during the wait is the one called.
	/// </summary>
	IEnumerator ExecAfter(float sec){
		yield return new WaitForSeconds(sec);
		if(mOpenTurnOver != null)
		{
			mOpenTurnOver();
			mOpenTurnOver = null;
		}
	}

	public void Stand()	{
		if (isRide)
		{
			return;
		}
		
		if (useMecanim)
		{
			StartCoroutine(Play(GetRandomActName(ACT_STAND_01)));

		}
		else
		{
			_animaiton.CrossFade(GetRandomActName(ACT_STAND_01), _fadeTimeTable[ACT_STAND_01], PlayMode.StopAll);
		}
	}

	public  void Wound(){
		if (isRide)
		{
			return;
		}
		
		if (useMecanim)
		{
			StartCoroutine(Play(GetRandomActName(ACT_WOUND_01)));
		}
		else
		{
			_animaiton.CrossFade(GetRandomActName(ACT_WOUND_01), _fadeTimeTable[ACT_WOUND_01]);
		}
	}
	public  void SpecStand(){
		if (isRide)
		{
			return;
		}
		
		if (useMecanim)
		{
			StartCoroutine(Play(GetRandomActName(ACT_SPEC_STAND_01)));

		}
		else
		{
			_animaiton.CrossFade(GetRandomActName(ACT_SPEC_STAND_01), _fadeTimeTable[ACT_SPEC_STAND_01]);
		}
	}

	public  void StartRide(){
		// Setting isRide makes the gated action calls return until EndRide clears it.
		isRide = true;
		if (useMecanim)
		{
			StartCoroutine(Play(GetRandomActName(ACT_RIDE_01)));
		}
		else
		{
			Debug.Log(GetRandomActName(ACT_RIDE_01));
			_animaiton.CrossFade(GetRandomActName(ACT_RIDE_01), _fadeTimeTable[ACT_RIDE_01]);

		}
	}

	public  void StartFly(bool nopose){
		isRide = true;
		if (useMecanim)
		{
			StartCoroutine(Play(GetRandomActName(ACT_RIDE_02)));
		}
		else if(nopose)
		{
			_animaiton.CrossFade(GetRandomActName(ACT_STAND_01), _fadeTimeTable[ACT_STAND_01], PlayMode.StopAll);
		}
		else
		{
			_animaiton.CrossFade(GetRandomActName(ACT_RIDE_02), _fadeTimeTable[ACT_RIDE_02]);
		}
	}

	public  void EndRide(){
		isRide = false;
	}

	public  void gameOver(DeadType type){
		// Not gated by isRide. A drop death plays the drop action; normal and any other type play
		// the dead action.
		int actionIndex=ACT_DEAD_01;
		switch (type) {
		case DeadType.type_normal:
			actionIndex=ACT_DEAD_01;
			break;
		case DeadType.type_drop:
			actionIndex=ACT_DROP_01;
			break;
		default:
			actionIndex=ACT_DEAD_01;
			break;
		}
		
		if (useMecanim)
		{
			StartCoroutine(Play(GetRandomActName(actionIndex)));
			
		}
		else
		{
			_animaiton.CrossFade(GetRandomActName(actionIndex), _fadeTimeTable[actionIndex]);
		}
	}
	
	public void reset(){
	
	}
	
	/// <summary>
	/// Scales all playback to 0 or 1. On the legacy path a pause keeps each clip's own speed, which
	/// the resume gives back.
	/// </summary>
	public void PauseGame(bool isPaused){
		float speed;
		if (isPaused)
		{
			speed = 0;
		}
		else
		{
			speed = 1;
		}
		if (useMecanim)
		{
			_animator.speed = speed;
		}
		else
		{
			// A state already saved keeps its first speed, so a second pause does not overwrite it
			// with 0: a run clip at 1.2 paused twice still resumes at 1.2. States with no saved
			// speed resume at 1.
			foreach(AnimationState action in _animaiton)            
			{
				float before;
				if (isPaused && !_pausedSpeeds.ContainsKey(action.name))
				{
					_pausedSpeeds.Add(action.name, action.speed);
				}
				action.speed = !isPaused && _pausedSpeeds.TryGetValue(action.name, out before) ? before : speed;
			}
			if (!isPaused)
			{
				_pausedSpeeds.Clear();
			}
		}
	}
	
	/// <summary>
	/// Pulses the bool named after the clip: it is set true now and false again on the next frame.
	/// </summary>
	IEnumerator Play(string actName){
		_animator.SetBool(actName,true);
		yield return null;
		_animator.SetBool(actName,false);
	}
}
