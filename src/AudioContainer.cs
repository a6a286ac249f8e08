using UnityEngine;

/// <summary>
/// Holds clip arrays assigned in the Unity inspector; it has no logic of its own.
/// </summary>
public class AudioContainer : MonoBehaviour
{
	public AudioClip[] backgroundSound;
	public AudioClip[] goldSound;
	public AudioClip[] effectsSound;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
