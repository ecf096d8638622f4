/*
 * Clamps the horizontal speed of a Player-tagged body inside the trigger to MaxSpeed, keeping
 * direction and vertical speed: with MaxSpeed 1, an x speed of -3 becomes -1.
 */
using UnityEngine;

public class SpeedZone : MonoBehaviour 
{
	public float MaxSpeed = 1.0f;

	void OnTriggerStay2D(Collider2D objectInRange)
	{
		if (objectInRange.gameObject.CompareTag("Player"))
		{
			Vector2 characterVelocity = objectInRange.rigidbody2D.velocity;

			objectInRange.rigidbody2D.velocity = new Vector2(Mathf.Sign(characterVelocity.x) * Mathf.Min(Mathf.Abs(characterVelocity.x), MaxSpeed), characterVelocity.y);
		}
	}
}
