/*
 * Once the player enters, disables the trigger and, four seconds later, tells the level manager to
 * stop the gas cloud.
 */
using UnityEngine;
using System.Collections;

public class TriggerStopGasCloud : MonoBehaviour 
{
	#region Unity Interface
	private void OnTriggerEnter2D (Collider2D objectInRange)
	{
		if (objectInRange.gameObject.CompareTag ("Player"))
		{
			this.StartCoroutine (this.WaitAndStopGasCloud ());
			this.collider2D.enabled = false;
		}
	}
	#endregion
	#region Private Interface
	IEnumerator WaitAndStopGasCloud ()
	{
		yield return new WaitForSeconds (4f);
		LevelManager.Instance.StopGasCloud ();
	}
	#endregion
}
