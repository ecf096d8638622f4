/*
 * When a collider with the configured tag enters, waits Delay seconds and then detaches the target
 * hinge joint from its connected body.
 */
using UnityEngine;
using System.Collections;

public class TriggerReleaseJoint :  MonoBehaviour
{
	#region Public Fields
	public HingeJoint2D TargetJoint;
	public float		Delay;
	public string		Tag = "Player";
	#endregion
	#region Unity Interface
	public void OnTriggerEnter2D (Collider2D objectInRange)
	{
		if (objectInRange.gameObject.CompareTag (Tag))
		{
			// The trigger stays enabled, so every qualifying entry starts another delayed release.
			this.StartCoroutine (this.WaitAndDisconnect());
		}
	}
	#endregion
	#region Private Interface	
	IEnumerator WaitAndDisconnect ()
	{
		yield return new WaitForSeconds (this.Delay);
		this.TargetJoint.connectedBody = null;
	}
	#endregion
}
