/*
 * When an object with SourceTag enters, optionally checks that its name matches SourceObject's
 * name. It then sends Message to TargetObject, or back to the entering object when no target is
 * set.
 */
using UnityEngine;

public class TriggerSendMessage : MonoBehaviour 
{
	#region Public Fields
	public GameObject	SourceObject;
	public string		SourceTag;
	public GameObject 	TargetObject;
	public string		Message;
	public bool			PlayOnlyOnce;
	#endregion
	#region Unity Interface
	private void OnTriggerEnter2D (Collider2D objectInRange)
	{
		GameObject go = objectInRange.gameObject;
		
		if (!go.CompareTag (this.SourceTag))
			return;
		
		if (this.SourceObject != null)
		{
			// The match is by name only, so any object with the same name qualifies.
			if (go.name != this.SourceObject.name)
				return;
		}
		
		if (this.TargetObject != null)
		{
			this.TargetObject.SendMessage (this.Message);
		}
		else
		{
			go.SendMessage (this.Message);
		}
		
		if (this.PlayOnlyOnce)
		{
			this.collider2D.enabled = false;
		}
	}
	#endregion
}
