/*
 * Pushes each Box-tagged body inside the trigger sideways every physics step; a negative Force
 * pushes left.
 */
using UnityEngine;

public class ConveyorBeltBehaviour : MonoBehaviour
{
	public float Force = -2;

	void OnTriggerStay2D(Collider2D objectInRange)
	{
		if (objectInRange.gameObject.CompareTag(Constants.Box))
		{
			objectInRange.rigidbody2D.AddForce(Vector2.right * Force);
		}
	}
}
