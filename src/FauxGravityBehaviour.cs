/*
 * Pushes bodies with the target tag inside this trigger along a local direction turned into world
 * space, and draws that direction as a gizmo line.
 */
using UnityEngine;

public class FauxGravityBehaviour : MonoBehaviour 
{
	public float Force = 10.0f;
	public Vector2 ForceLocalDirection = -Vector2.up;
	
	public string TargetTag = "Player";
	
	private Transform myTransform;
	
	void Awake()
	{
		myTransform = transform;
	}
	
	void OnTriggerStay2D (Collider2D other) 
	{
		var go = other.gameObject;
		if (go.CompareTag(TargetTag))
		{
			// TransformDirection follows only this object's rotation, so the push turns with the
			// zone but ignores its scale.
			go.rigidbody2D.AddForce(myTransform.TransformDirection(ForceLocalDirection.x, ForceLocalDirection.y, 0.0f) * Force);
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawLine(transform.position, transform.position + transform.TransformDirection(ForceLocalDirection.x, ForceLocalDirection.y, 0.0f) * 1.0f);
	}
}
