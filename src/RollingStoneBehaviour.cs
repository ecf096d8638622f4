using UnityEngine;

/// <summary>
/// A stone held in place (kinematic) that a RollingStoneToggleBehaviour sets rolling, or holds again.
/// </summary>
public class RollingStoneBehaviour : MonoBehaviour
{
	public void Toggle()
	{
		Rigidbody2D body = rigidbody2D;
		body.isKinematic = !body.isKinematic;
		Trace.Log(TracingOptions.Puzzle, "Rolling stone {0}.", body.isKinematic ? "held" : "rolling");
	}
}
