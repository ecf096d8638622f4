/*
 * Plays a sound effect through this object's own AudioSource, routed via the level's sound system,
 * whenever a collider with TargetTag enters the trigger.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class TriggerPlaySound : MonoBehaviour 
{
	#region Public Fields
	public SoundEffect Sfx;
	public bool PlayOnce = true;
	public string TargetTag = "Player";
	#endregion
	#region Private Fields
	AudioSource	myAudioSource;
	#endregion
	#region Unity Interface
    void Start ()
    {
		myAudioSource = this.GetComponent<AudioSource>();
    }
	
	void OnTriggerEnter2D (Collider2D objectInRange)
	{
		if (objectInRange.gameObject.CompareTag (this.TargetTag))
		{
			LevelManager.Instance.SoundSystem.PlayFromCustomSource(myAudioSource, Sfx);
			
			if (PlayOnce)
			{
				// Turning off the trigger collider stops further enter events, so the sound plays
				// only once.
				this.collider2D.enabled = false;
			}
		}
	}
	#endregion
}
