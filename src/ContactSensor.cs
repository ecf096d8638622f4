/*
 * Stores the collider from the latest 2D trigger enter or exit on this object and logs each event.
 * Other scripts read the stored collider through Ledge.
 */
using UnityEngine;

public class ContactSensor : MonoBehaviour
{
	private Collider2D ledge;

	public Collider2D Ledge
	{
		get { return ledge; }
	}

	public void OnTriggerEnter2D(Collider2D otherCollider)
	{
		Trace.Log(TracingOptions.Misc, "{0}: Enter: {1} ({2})", name, otherCollider.gameObject.name, otherCollider.gameObject.tag);
		ledge = otherCollider;
	}

	public void OnTriggerExit2D(Collider2D otherCollider)
	{
		Trace.Log(TracingOptions.Misc, "{0}: Exit: {1} ({2})", name, otherCollider.gameObject.name, otherCollider.gameObject.tag);
		ledge = otherCollider;
	}
}
