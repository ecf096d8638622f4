/*
 * Tracks how far the InceptionPointL transform moves and turns each frame. LateUpdate shifts the
 * current pose into the previous slots and samples a new one, and the two properties report the
 * difference. Start seeds both slots with the same pose, so both deltas read zero until the first
 * LateUpdate.
 */
using UnityEngine;

public class MobileLedgeBehaviour : MonoBehaviour 
{
#region Public Properties
	public Vector3 DeltaPosition
	{
		get
		{
			return this.currentPosition - this.previousPosition;
		}
	}
	
	public Vector3 DeltaRotation
	{
		get
		{
			// Euler angle differences jump when an angle wraps; going from 359 to 1 degrees gives
			// -358 rather than 2.
			return this.currentRotation.eulerAngles - this.previousRotation.eulerAngles;
		}
	}
#endregion
#region Public Fields		
	public Transform		InceptionPointL;
#endregion
#region Private Fields
    Vector3       previousPosition;
    Vector3       currentPosition;
    Quaternion    previousRotation;
    Quaternion    currentRotation;
#endregion
    #region MonoBehaviour Interface
    void Start ()
    {
        this.previousPosition = this.currentPosition = this.InceptionPointL.transform.position;
        this.previousRotation = this.currentRotation = this.InceptionPointL.transform.rotation;
    }

    /// <summary>
    /// Sampling in LateUpdate means all of this frame's Update movement is already included.
    /// </summary>
    public void LateUpdate ()
    {
        this.previousPosition = this.currentPosition;
        this.currentPosition = this.InceptionPointL.transform.position;
        
        this.previousRotation = this.currentRotation;
        this.currentRotation = this.InceptionPointL.transform.rotation;
    }
    
    
    /// <summary>
    /// Draws a small white wire sphere at the tracked point in the editor.
    /// </summary>
    public void OnDrawGizmos ()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere (this.InceptionPointL.position, 0.1f);
    }
    #endregion
}
