/*
 * Poisons a player who enters the leak's trigger. While a Box-tagged object rests in the trigger,
 * the gas particles stop and the sound is muted; both restart when the box leaves.
 */
using UnityEngine;

public class GasLeakBehaviour : MonoBehaviour 
{
	public ParticleSystem gasParticleSystem;
	
	public AudioSource SoundEffect;

	public void OnTriggerStay2D(Collider2D objectInRange)
	{
		if (objectInRange.gameObject.CompareTag("Box"))
		{
			gasParticleSystem.Stop();
			SoundEffect.mute = true;
		}
	}
	
	public void OnTriggerExit2D(Collider2D objectInRange)
	{
		if (objectInRange.gameObject.CompareTag("Box"))
		{
			gasParticleSystem.Play();
			SoundEffect.mute = false;
		}
	}

	public void OnTriggerEnter2D(Collider2D objectInRange)
	{
		if (objectInRange.gameObject.CompareTag("Player"))
		{
			LevelManager.Instance.KillByPoison();
		}
	}
}
