/*
 * When the player enters, switches each listed transform's 2D rigidbody from kinematic to
 * simulated, at once or after Delay seconds. The trigger then disables itself, so it fires only
 * once.
 */
using UnityEngine;
using System.Collections;

public class TriggerRigidbody : MonoBehaviour 
{
#region Public Fields
	public Transform[] targetRigidbody;
	public float	Delay;
#endregion
#region ModelView Callback Methods
	public void OnTriggerEnter2D (Collider2D collider)
	{
		if (collider.gameObject.CompareTag ("Player"))
		{
			if (this.targetRigidbody.Length == 0)
			{
				Trace.Log (TracingOptions.Misc, "Invalid Rigidbody Trigger!");
			}
			else if (this.Delay < 0.01f)
			{
				// A Delay under 0.01 seconds counts as zero and skips the coroutine.
				this.ReleaseAllRigidbodies();
			}
			else
			{
				this.StartCoroutine (this.WaitAndTriggerRigidbodies());
			}
			
			// This also runs when the list is empty, so an empty trigger logs only once.
			this.collider2D.enabled = false;
		}
	}
#endregion
#region Private Interface
	IEnumerator WaitAndTriggerRigidbodies()
	{
		yield return new WaitForSeconds (this.Delay);
		this.ReleaseAllRigidbodies();
	}
	
	void ReleaseAllRigidbodies ()
	{
		foreach (Transform target in this.targetRigidbody)
		{
			target.rigidbody2D.isKinematic = false;
		}
	}
#endregion
}
