/*
 * Relays this object's trigger entries to the assigned effect, if any.
 */
using UnityEngine;

public class BoxColliderHelper : MonoBehaviour 
{
	public EffectBase effect;

	void OnTriggerEnter(Collider character)
	{
		if(effect != null)
		{
			effect.SendMessage("OnTriggerEnter",character);
		}
	}
}
