/*
 * Gives the body KinematicMass while the character holds a box and StationaryMass otherwise,
 * polled each physics step. Comparing first means the mass is only written when the state changes.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class DynamicMassBehaviour : MonoBehaviour
{
	public float StationaryMass = 10f;
	public float KinematicMass = 1f;

	private Rigidbody2D myRigidbody;

	// Use this for initialization
	void Awake()
	{
		myRigidbody = rigidbody2D;
	}

	public void FixedUpdate()
	{
		if (LevelManager.Instance.IsCharacterHoldingBox && myRigidbody.mass != KinematicMass)
		{
			myRigidbody.mass = KinematicMass;
		}
		else if (!LevelManager.Instance.IsCharacterHoldingBox && myRigidbody.mass != StationaryMass)
		{
			myRigidbody.mass = StationaryMass;
		}
	}
}
