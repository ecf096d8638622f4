/*
 * While a Player-tagged collider stays inside this trigger, its rigidbody is pushed each physics
 * step along a local direction turned into world space, and the editor draws that direction.
 */
using UnityEngine;

public class Adhesive : MonoBehaviour {
	private Transform myTransform;
	public float Force=10;
	public Vector2 ForceLocalDirection = -Vector2.up;

	void Awake() {
		myTransform = transform;
	}
	void OnTriggerStay2D(Collider2D other) {
		if (other.gameObject.CompareTag ("Player")) {
			other.gameObject.rigidbody2D.AddForce( myTransform.TransformDirection(ForceLocalDirection.x, ForceLocalDirection.y, 0) * Force );
		}
	} // OnTriggerStay2D

	void OnDrawGizmos() {
		// The line's length equals the length of ForceLocalDirection, since TransformDirection
		// rotates but does not scale.
		Gizmos.DrawLine (transform.position, transform.position + transform.TransformDirection (ForceLocalDirection.x, ForceLocalDirection.y, 0) * 1f);
	} // OnDrawGizmos
}
