using UnityEngine;

public class KeepRollingBehaviour : MonoBehaviour 
{
	/// <summary>
	///  Directly set this value to a negative number to roll anticlockwise or a positive to roll clockwise (turn upside down for this to happen).
	/// </summary>
	public float minAngularVelocity = -1f;
	private bool alreadyFlippedDirection;
		
	private Rigidbody2D myRigidbody;
				
	private void Start()
	{
		myRigidbody = rigidbody2D;
	}

	private void FixedUpdate()
	{
		if(!myRigidbody.isKinematic && Mathf.Abs(myRigidbody.angularVelocity) < Mathf.Abs(minAngularVelocity))
		{
			myRigidbody.angularVelocity = minAngularVelocity;
		}
	}

	public void Flip()
	{
		if (!alreadyFlippedDirection)
		{
			alreadyFlippedDirection = true;
			minAngularVelocity *= -1f;
		}
	}
}
