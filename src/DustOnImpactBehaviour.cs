/*
 * On the first contact with a TargetTag collider, plays the dust particles and disables its own
 * trigger so this happens only once. The particles stop half a second later.
 */
using UnityEngine;
using System.Collections;

public class DustOnImpactBehaviour : MonoBehaviour 
{
	public ParticleSystem Dust;
	public int	 ParticlesPerSecond = 10;
	public string TargetTag = "Platform";
	
	private void OnTriggerEnter2D (Collider2D objectInRange)
	{
		if (objectInRange.gameObject.CompareTag (this.TargetTag))
		{
			Trace.Log (TracingOptions.Misc, "Dust on Impact!");
			this.Dust.Play ();
			this.collider2D.enabled = false;
			this.StartCoroutine (this.WaitAndStopParticleSystem());
		}
	}
	
	IEnumerator WaitAndStopParticleSystem()
	{
		yield return new WaitForSeconds (0.5f);
		this.Dust.Stop();
	}
}
