/*
 * Holds drag settings for other scripts and draws the anchor point, offset in world axes, as a
 * gizmo.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DraggableBehaviour : MonoBehaviour
{
	public Vector2 AnchorPoint = Vector2.zero;
	public float SpringLength = 0.6f;
	public float MassWhileDragging = 3f;

	void OnDrawGizmos()
	{
		var point = (Vector2)transform.position;
		Gizmos.DrawWireSphere(point + AnchorPoint, 0.1f);
	}
}
