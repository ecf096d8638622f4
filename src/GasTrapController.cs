/*
 * Turns a gas trap off while a Box or Projectile sits in this trigger. Entry stops the particles
 * and disables the Trap collider. Exit restarts the particles and re-enables the trap, either at
 * once or after TrapDelay seconds through a coroutine.
 */
using UnityEngine;
using System.Collections;

public class GasTrapController : MonoBehaviour 
{
	public ParticleSystem Particles;
	public Collider2D Trap;
	public float TrapDelay;
	
	void OnTriggerEnter2D(Collider2D objectInRange)
	{
		GameObject theObject = objectInRange.gameObject;

		if (theObject.CompareTag("Box") || theObject.CompareTag("Projectile"))
		{
			Particles.Stop();
			Trap.enabled = false;
		}
	}

	void OnTriggerExit2D(Collider2D objectInRange)
	{
		GameObject theObject = objectInRange.gameObject;

		if (theObject.CompareTag("Box") || theObject.CompareTag("Projectile"))
		{
			Particles.Play();

			if (TrapDelay > 0)
			{
				StartCoroutine(WaitAndEnableTrap());
			}
			else
			{
				Trap.enabled = true;
			}
		}
	}

	IEnumerator WaitAndEnableTrap() 
	{
		yield return new WaitForSeconds(TrapDelay);

		Trap.enabled = true;
	}
}
