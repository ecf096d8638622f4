/*
 * Plays the dust particles only while the body's z angle is between 340 and 350 degrees and it
 * moves right faster than 0.1. Otherwise it stops them every physics step.
 */
using UnityEngine;

public class DragTrailBehaviour : MonoBehaviour
{
	public ParticleSystem myParticleSystem;

	private Transform myTransform;
	private Rigidbody2D myRigidbody;

	// Use this for initialization
	void Awake()
	{
		myTransform = transform;
		myRigidbody = rigidbody2D;
	}

	void FixedUpdate()
	{
		var rotation = myTransform.rotation.eulerAngles.z;

		if (rotation > 340 && rotation < 350)
		{
			if (myRigidbody.velocity.x > 0.1f)
			{
				if (!myParticleSystem.isPlaying)
				{
					myParticleSystem.Play();
				}
				return;
			}
		}

		myParticleSystem.Stop();
	}
}
