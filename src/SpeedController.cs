/*
 * Caps the 2D body's speed each physics step while keeping its direction. For example, speed 4
 * with MaxMagnitude 2 is halved.
 */
using UnityEngine;

public class SpeedController : MonoBehaviour {
	public float MaxMagnitude = 2;
	
	Rigidbody2D myRigidbody;
	
	void Awake () {
		myRigidbody = rigidbody2D;
	}
	
	void FixedUpdate() {
		var velocity = myRigidbody.velocity;
		var magnitude = velocity.magnitude;
		
		if(magnitude > MaxMagnitude)
		{
			velocity *= MaxMagnitude/magnitude;
			
			myRigidbody.velocity = velocity;
		}
	}
}
