/*
 * Destroys only the RollingMotorBehaviour component, if present, on a Projectile-tagged object
 * entering the trigger; the object itself stays.
 */
using UnityEngine;

public class TriggerStopRock : MonoBehaviour 
{
	#region Unity Interface
	public void OnTriggerEnter2D (Collider2D objectInRange)
	{
		if (objectInRange.CompareTag ("Projectile"))
		{
			RollingMotorBehaviour behaviour = objectInRange.GetComponent<RollingMotorBehaviour>();
			if (behaviour != null)
			{
				Destroy (behaviour);
			}
		}
	}
	#endregion
}
