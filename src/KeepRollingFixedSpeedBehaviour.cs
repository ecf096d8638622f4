using UnityEngine;

public class KeepRollingFixedSpeedBehaviour : MonoBehaviour
{
    /// <summary>
    ///  Directly set this value to a negative number to roll anticlockwise or a positive to roll clockwise (turn upside down for this to happen).
    /// </summary>
    public float AngularVelocity = -1f;
	
    private Rigidbody2D myRigidbody;

    private void Start()
    {
        myRigidbody = rigidbody2D;
    }

    private void FixedUpdate()
    {
		if(!myRigidbody.isKinematic)
		{
        	myRigidbody.angularVelocity = AngularVelocity;
		}
    }
	
	private void OnCollisionEnter2D(Collision2D objectInRange)
	{
		if(objectInRange.gameObject.CompareTag("Umbrella"))
		{
			myRigidbody.isKinematic = false;
			return;
		}
	}
}
