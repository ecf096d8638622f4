/*
 * Turns off the KeepRollingBehaviour on any Projectile-tagged object that enters this trigger.
 */
using UnityEngine;

public class TriggerRockIntoSlowRock : MonoBehaviour 
{
#region Unity Interface
	void OnTriggerEnter2D (Collider2D objectInRange)
	{
		GameObject go = objectInRange.gameObject;
		if (go.CompareTag ("Projectile"))
		{
			go.GetComponent<KeepRollingBehaviour>().enabled = false;
		}
	}
#endregion
}
