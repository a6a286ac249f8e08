/*
 * Slides a selectable character between three slots at x = -2.7, 0 and 2.7, scaling it down as it
 * moves away from the centre. Init must run before any move, because it caches the transform and
 * animation controller and places the object at its slot. StartMove sets the target slot and
 * direction, and Update steps toward it only while InfiniteAssetManager reports the select state.
 * On arrival SwitchComplete either plays the effects or hides the object.
 */
using UnityEngine;

public class PlayerSwitch : MonoBehaviour
{
	public static int	MOVE_NONE	= 0;
	public static int	MOVE_LEFT	= -1;
	public static int	MOVE_RIGHT	= 1;
	
	public AnimationController _playerAnimation;
	
	private float		m_step = 2.7f;
	private float		m_velocity = 6.0f;

	private Transform	m_transform;
	
	private Vector3		m_position;
	private Quaternion	m_rotation;
	private Vector3		m_localScale;

	private int			m_moveState = 0;//0:stop， -1:left， 1:right
	private Vector3		m_targetPosition;
	private int			m_curPos;
	
	private bool		m_hasAnim = false;

	/// <summary>
	/// Scale is (2.5 - |x|) / 2.5 clamped at 0, so x = 0 gives 1 and x = ±2.7 gives 0.
	/// </summary>
	private float		m_maxSwitchLen = 2.5f;
	
	private void Start()
	{
	}
	
	public void Init(int pos)
	{
		m_transform	= transform;
		
		m_position	= m_transform.position;
		m_rotation	= m_transform.rotation;
		this.m_localScale = m_transform.localScale;
		
		m_curPos = pos;

		m_position.x	= m_curPos * m_step;
		m_position.y	= 0.0f;
		m_position.z	= 0.0f;
		
		m_transform.position = m_position;
		
		this.m_targetPosition = m_position;
		
		_playerAnimation = gameObject.GetComponent<AnimationController>();
		
		_playerAnimation.Init();
		
		_playerAnimation.Stand();
	}
	
	public void StartMove(bool leftMove, bool hasAnim)
	{
		if (leftMove)//左移
		{
			// Slots stop at -1 and 1; a move past either edge is ignored and leaves the current
			// move state unchanged.
			if (m_curPos <= MOVE_LEFT)
			{
				return;
			}
			
			if (hasAnim)
			{
				_playerAnimation.Stand();
				
			}
			else
			{
				_playerAnimation.Stand();
			}
			--m_curPos;
			
			// Only x of the target changes; y and z keep the zeros Init set.
			this.m_targetPosition.x = m_step * m_curPos;
			m_hasAnim = hasAnim;
			m_moveState = MOVE_LEFT;
		}
		else//右移
		{
			if (m_curPos >= MOVE_RIGHT)
			{
				return;
			}
			
			if (hasAnim)
			{
				_playerAnimation.Stand();
				
			}
			else
			{
				_playerAnimation.Stand();
			}
			++m_curPos;
			
			this.m_targetPosition.x = m_step * m_curPos;
			m_hasAnim = hasAnim;
			m_moveState = MOVE_RIGHT;
		}
	}
	
	private void SwitchComplete()
	{
		m_moveState = MOVE_NONE;
	
		if (m_hasAnim)
		{
			_playerAnimation.SpecStand();
			// Plays audio index current role index plus 3, e.g. role 2 gives 5.
			AudioManager.instance.PlayAudio(RoleDataManager.Instance().GetCurRoleIndex() + 3, false, false);
			
			ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem _system in systems)
			{
				if (_system.name == "MoFa01" || _system.name == "MoFa02")
				{
					_system.Play();
				}
			}
		}
		else
		{
			// A move made without the animation flag hides the object when it arrives.
			gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		if (!InfiniteAssetManager.Instance().IsInSelect())
		{
			return;
		}
		
		float frameOffset = m_velocity * Time.deltaTime;
		if (m_moveState == MOVE_LEFT)
		{
			float delVal = m_position.x - this.m_targetPosition.x;
			// When the remaining distance is no more than this frame's step, x snaps exactly to
			// the target so the equality test below can fire; at 6 units per second and 60 frames,
			// a step is 0.1.
			if (delVal <= frameOffset)
			{
				m_position.x = this.m_targetPosition.x;
			}
			else
			{
				m_position.x -= frameOffset;
			}
			
			if (m_position.x == this.m_targetPosition.x)
			{
				SwitchComplete();
			}
			
			float scale = Mathf.Max((m_maxSwitchLen - Mathf.Abs(m_position.x)) / m_maxSwitchLen, 0);
			m_localScale.x = m_localScale.y = m_localScale.z = scale;
			m_transform.localScale = m_localScale;
		}
		else if (m_moveState == MOVE_RIGHT)
		{
			float delVal = this.m_targetPosition.x - m_position.x;
			if (delVal <= frameOffset)
			{
				m_position.x = this.m_targetPosition.x;
			}
			else
			{
				m_position.x += frameOffset;
			}
			
			if (m_position.x == this.m_targetPosition.x)
			{
				SwitchComplete();
			}
			
			float scale = Mathf.Max((m_maxSwitchLen - Mathf.Abs(m_position.x)) / m_maxSwitchLen, 0);
			m_localScale.x = m_localScale.y = m_localScale.z = scale;
			m_transform.localScale = m_localScale;
		}
		else
		{
			return;
		}
		m_transform.position = m_position;
	}
}
