/*
 * Enables the attached SpringJoint2D while the mouse is held on this object's collider and
 * disables it on release. During the drag, the object is moved to the mouse's world position,
 * which is logged.
 */
using UnityEngine;

public class SpringMouseDrag : MonoBehaviour 
{
#region Private Fields
	SpringJoint2D spring;
#endregion
	
	#region Unity Interface
	public void Awake ()
	{
		this.spring = this.GetComponent<SpringJoint2D> ();
	}
	
    void Update () 
	{
		
	}
	
	public void OnMouseDown ()
	{
		this.spring.enabled = true;
	}
	
	public void OnMouseUp ()
	{
		this.spring.enabled = false;
	}
	
	public void OnMouseDrag ()
	{
		// Narrowing to Vector2 drops the camera-derived z, so the assigned position gets z = 0.
		Vector2 clickCoord = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		this.transform.position = clickCoord;
		Trace.Log (TracingOptions.Misc, "Coord: {0}", clickCoord);		
	}
	#endregion
}
