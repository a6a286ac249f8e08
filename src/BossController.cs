using UnityEngine;

/// <summary>
/// Moves one boss projectile toward the player. An obstacle hurts the player on contact; a bomb is
/// thrown back in an arc to the boss and hurts it.
/// </summary>
public class BossController : MonoBehaviour
{
	private GameObject _mainObj;
	private Animation _animation;
	private bool _isObstacle;
	private bool _isHitBack;
	private float _inSpeed;
	private float _targetX;
	private float _aniTime;
	private GameObject _pkEff;

	private bool mFirstHit=true;

	private Vector3 _startPos;
	private Transform _bossTransform;
	private float _lerp;

	private Vector3 arcDrop=new Vector3(0,20,0);

	/// <summary>
	/// Must be called before the first Update, which dereferences the object set here. targetX is
	/// the lateral x the bomb reaches after its one second entry.
	/// </summary>
	public void SetObject(GameObject obj,bool isObstacle, float inSpeed,float targetX=0)
	{
		_targetX=targetX;
		_isObstacle = isObstacle;
		_mainObj = obj;
		_inSpeed = inSpeed;
		mFirstHit=true;
		
		_mainObj.layer=11;
		_animation=_mainObj.GetComponent<Animation>();
		_startPos=_mainObj.transform.position;
		
		
		_bossTransform= BossManager.Instance().GetBossTransform();
		
		
		if(_isObstacle)
		{
			_animation.Play(GameDef.TIWAIN);
		}
		else
		{
			_animation.Play(GameDef.TIWABOSS);
			_aniTime=0;
			_pkEff=obj.transform.FindChild("TiWoA_eff").gameObject;
		}

	}
	
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		// After being hit back, the projectile only follows the arc and no longer scrolls toward
		// the player.
		if(_isHitBack&&!mFirstHit)
		{

			_lerp+=Time.deltaTime;

			// Dropping the arc centre 20 units below the midpoint and slerping the offsets makes a
			// raised arc. _lerp*2 reaches the boss in 0.5 s, and later values hold it at the end.
			Vector3 middle=(_startPos+_bossTransform.position)*0.5f;
			middle-=arcDrop;
			Vector3 s=_startPos-middle;
			Vector3 e=_bossTransform.position-middle;

			Vector3 p=Vector3.Slerp(s,e,_lerp*2);
			p+=middle;
			_mainObj.transform.position=p;




			return;
		}

		_aniTime+=Time.deltaTime;
		Vector3 currPos = _mainObj.transform.position;

		// For the first second the bomb slides to targetX in x and bounces |cos| times 0.9, five
		// half bounces in all.
		if (!_isObstacle&&_aniTime<=1)
		{
			currPos.x = Mathf.Lerp(0, _targetX, _aniTime);
			currPos.y = Mathf.Abs(Mathf.Cos(_aniTime * 2.5f * Mathf.PI)) * 0.9f;
		}


		currPos.z -= Time.deltaTime *
			(PlatformManager.Instance().GetBaseSpeed() + _inSpeed);
		
		_mainObj.transform.position = currPos;
		
		// Returned to the matching pool once it passes 10 units behind the origin.
		if (currPos.z <= -10)
		{
			if (_isObstacle)
			{
				BossManager.Instance().ReleaseObs(_mainObj);
			}
			else
			{
				BossManager.Instance().ReleaseBB(_mainObj);
			}
		}
	}
	
	void OnTriggerEnter(Collider col)
	{
		if(BossManager.Instance().IsBossDead())
		{
			return;
		}
		
		// Character contact counts once per SetObject, because mFirstHit is cleared below.
		if( col.gameObject.layer==GameDef.LAYER_CHARACTER&&mFirstHit)
		{
			if(_isObstacle)
			{
				PlayLogic.Instance().OnOtherTrigger(GameDef.TYPE_HIT_TRAP,1);
			}
			else
			{
				_isHitBack=true;
				// Moving to the boss layer lets the later boss-layer contact count as the return
				// hit.
				_mainObj.layer=GameDef.LAYER_BOSS;
				_lerp=0;
				_bossTransform= BossManager.Instance().GetBossTransform();
				_startPos=_mainObj.transform.position;
				_animation.Play(GameDef.qia);
				_pkEff.SetActive(false);
				AudioManager.instance.PlayAudio(GameDef.taibg, false,false);
			}
			PlayHitAction();
			mFirstHit=false;
		}
		
		if( col.gameObject.layer==GameDef.LAYER_BOSS&&!mFirstHit)
		{
			_pkEff.SetActive(true);
			BossManager.Instance().ReleaseBB(_mainObj);
			BossManager.Instance().BossHurt();
		}
	}
	
	public void PlayHitAction()
	{
	}
}
