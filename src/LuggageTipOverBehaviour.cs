/*
 * Nudges a resting box that lies on its side back toward upright by setting its angular velocity
 * each physics step.
 */
using UnityEngine;

public class LuggageTipOverBehaviour : MonoBehaviour {
	public float AngularVelocity;
	
	private Transform myTransform;
	private Rigidbody2D myRigidbody;
	
	public float currentAngularVelocity;
	private Vector3 currentUpDirection;
	
	// Use this for initialization
	void Awake () {
		this.myTransform = this.transform;
		this.myRigidbody = this.rigidbody2D;

		this.currentUpDirection = this.transform.up;
	}

	void FixedUpdate () {
		// While it moves vertically faster than 0.1, the stored up direction is cleared, so the
		// orientation is re-evaluated once it settles.
		if (Mathf.Abs(this.myRigidbody.velocity.y) > 0.1f) {
			if (this.currentUpDirection != Vector3.zero) {
				this.currentUpDirection = Vector3.zero;
			}
		} else if (this.currentUpDirection != this.myTransform.up) {
			this.currentUpDirection = this.myTransform.up;
			this.currentAngularVelocity = 0f;

			// An up vector with x near +1 or -1 means the box lies on a side and gets a spin of
			// matching sign; once the tilt drops below that band, the spin returns to 0.
			if (this.currentUpDirection.x > 0.9f && this.currentUpDirection.x < 1.1f) {
				this.currentAngularVelocity = this.AngularVelocity;
			} else if (this.currentUpDirection.x < -0.9f && this.currentUpDirection.x > -1.1f) {
				this.currentAngularVelocity = -this.AngularVelocity;
			}
		} 
		
		this.myRigidbody.angularVelocity = this.currentAngularVelocity;
	}
}
