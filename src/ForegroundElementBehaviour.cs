/*
 * While the player stays inside this box trigger, slides Element horizontally opposite to the
 * player. The player's place across the sensor width maps onto a 20-unit span centred on this
 * object.
 */
using UnityEngine;

public class ForegroundElementBehaviour : MonoBehaviour 
{
#region Public Fields
	public Transform	Element;
#endregion
#region Private Fields
	float sensorLeftBoundary = 0f;
	float sensorWidth;
	BoxCollider2D		boxCollider;
#endregion
#region Constants
	const float LeftBoundary = -10f;
	const float RightBoundary = 10f;
#endregion
#region Unity Interface
    void Start ()
    {
        this.sensorWidth = this.GetComponent<BoxCollider2D>().size.x;
		// Computed once in Start, so moving the sensor afterwards leaves this edge and the width
		// stale.
		this.sensorLeftBoundary = this.transform.position.x - 0.5f * this.sensorWidth;
    }
	
	void OnTriggerStay2D (Collider2D objectInRange)
	{
		if (objectInRange.gameObject.CompareTag ("Player"))
		{
			// deltaX runs from 0 at the left edge to 1 at the right edge, moving Element from 10
			// units right of this object to 10 units left. At the centre, 0.5, Element sits at
			// this object's x.
			float deltaX = (objectInRange.transform.position.x - this.sensorLeftBoundary) / this.sensorWidth;
			this.Element.position = new Vector3 (this.transform.position.x + ForegroundElementBehaviour.RightBoundary - deltaX * 20f, this.Element.position.y, 0f);
		}
	}
#endregion
}
