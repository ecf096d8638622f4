/*
 * Debug readout: each physics step sums the x velocities of both bodies. Once more than
 * UpdateInterval has passed, it writes their average velocities and their x separation to the
 * GUIText, then resets the sums.
 */
using UnityEngine;

public class Temp : MonoBehaviour 
{
#region Public Fields
	public Rigidbody2D Ob1;
	public Rigidbody2D Ob2;
	public float   	   UpdateInterval = 0.5f;

#endregion
	
#region Private Fields	
	float timeSinceUpdate = 0;
	float numberOfSamples = 0;
	float v1;
	float v2;
#endregion
#region Unity Interface
	void FixedUpdate ()
	{
		if (this.Ob1 != null && this.Ob2 != null)
		{
			this.v1 += Ob1.velocity.x;
			this.v2 += Ob2.velocity.x;
			numberOfSamples++;
			
			this.timeSinceUpdate += Time.fixedDeltaTime;
			if (this.timeSinceUpdate > UpdateInterval)
			{
				// The timer resets to zero rather than subtracting the interval, so any overshoot
				// is dropped and each window runs slightly longer than UpdateInterval.
				timeSinceUpdate = 0;
				this.guiText.text = string.Format ("V1: {0}\nV2: {1}\nD: {2}", this.v1 / this.numberOfSamples, this.v2/ this.numberOfSamples, this.Ob2.position.x - this.Ob1.position.x);
				this.numberOfSamples = 0;
				this.v1 = 0;
				this.v2 = 0;
			}
		}
	}
#endregion
}
