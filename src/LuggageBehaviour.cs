/*
 * Shows the pair of climbable ledge objects that matches the luggage's resting orientation, and
 * hides every ledge while the luggage moves vertically. FixedUpdate watches the body's vertical
 * speed and the transform's up vector. It keeps the last settled up vector in currentUpDirection,
 * so the ledges are rebuilt only when that changes. It also passes DraggableBehaviour the spring
 * length for the new orientation. TurnOffLedge will not hide a ledge that has children.
 */
using UnityEngine;

public class LuggageBehaviour : MonoBehaviour 
{
	// References
	private Transform myTransform;
	private Rigidbody2D myRigidbody;

	public Transform LedgeA;
	public Transform LedgeB;

	public Transform LedgeC;
	public Transform LedgeD;

	public Transform LedgeE;
	public Transform LedgeF;

	public Transform LedgeG;
	public Transform LedgeH;

	// Internal States
	private DraggableBehaviour draggableBehaviour;

	/// <summary>
	/// Zero while the luggage moves. A real up vector is never zero, so the first settled step
	/// after any movement always differs from it and forces a refresh.
	/// </summary>
	private Vector3 currentUpDirection;

	//========================================================================

	void Awake() 
	{
		myTransform = transform;
		myRigidbody = rigidbody2D;

		draggableBehaviour = transform.GetComponent<DraggableBehaviour>();

		currentUpDirection = transform.up;
	}

	//========================================================================

	void FixedUpdate() 
	{
		// Above 0.1 units per second vertically all ledges are hidden. This happens only once per
		// movement, because currentUpDirection is zero after the first pass.
		if (Mathf.Abs(myRigidbody.velocity.y) > 0.1f)
		{
			// Luggage is moving:
			if (currentUpDirection != Vector3.zero)
			{
				currentUpDirection = Vector3.zero;

				TurnOffLedge(LedgeA);
				TurnOffLedge(LedgeB);

				TurnOffLedge(LedgeC);
				TurnOffLedge(LedgeD);

				TurnOffLedge(LedgeE);
				TurnOffLedge(LedgeF);

				TurnOffLedge(LedgeG);
				TurnOffLedge(LedgeH);
			}
		}
		else if (currentUpDirection != myTransform.up)
		{
			// Luggage stopped moving:
			currentUpDirection = myTransform.up;

			TurnOffLedge(LedgeA);
			TurnOffLedge(LedgeB);

			TurnOffLedge(LedgeC);
			TurnOffLedge(LedgeD);

			TurnOffLedge(LedgeE);
			TurnOffLedge(LedgeF);

			TurnOffLedge(LedgeG);
			TurnOffLedge(LedgeH);

			float springLength = 0.43f;

			// Each axis test allows 0.1 of slack, so y above 0.9 means less than about 26 degrees
			// of tilt from upright. Upside down, up is (0,-1,0), so E and F are shown and
			// SpringLength becomes 0.6. A rest near 45 degrees matches no branch, shows no ledge
			// and keeps 0.43.
			if (currentUpDirection.y > 0.9f && currentUpDirection.y < 1.1f)
			{
				springLength = 0.6f;

				TurnOnLedge(LedgeA);
				TurnOnLedge(LedgeB);
			}
			else if (currentUpDirection.y < -0.9f && currentUpDirection.y > -1.1f)
			{
				springLength = 0.6f;

				TurnOnLedge(LedgeE);
				TurnOnLedge(LedgeF);
			}
			else if (currentUpDirection.x > 0.9f && currentUpDirection.x < 1.1f)
			{
				TurnOnLedge(LedgeG);
				TurnOnLedge(LedgeH);
			}
			else if (currentUpDirection.x < -0.9f && currentUpDirection.x > -1.1f)
			{
				TurnOnLedge(LedgeC);
				TurnOnLedge(LedgeD);
			}

			draggableBehaviour.SpringLength = springLength;
		}
	}

	//========================================================================

	private void TurnOnLedge(Transform ledgeTransform)
	{
		GameObject ledgeGameObject = ledgeTransform.gameObject;

		if (!ledgeGameObject.activeSelf)
		{
			ledgeGameObject.SetActive(true);
		}
	}

	//========================================================================

	private void TurnOffLedge(Transform ledgeTransform)
	{
		// A ledge with any children stays active and only a warning is logged.
		if (ledgeTransform.childCount == 0)
		{
			GameObject ledgeGameObject = ledgeTransform.gameObject;

			if (ledgeGameObject.activeSelf)
			{
				ledgeGameObject.SetActive(false);
			}
		}
		else
		{
			Trace.LogWarning(TracingOptions.Puzzle, "Attempt to disable ledge while climbing.");
		}
		
	}

	//========================================================================

	void OnDrawGizmos() 
	{
		Gizmos.color = Color.yellow;
	}
}
