/*
 * Moves the fork back and forth between LiftBottom and LiftTop, with the fork collider on while
 * rising and off while descending. Update advances liftPosition toward 1 and flips the target when
 * it reaches 0.95. FixedUpdate then moves the fork each step by that fraction of its remaining
 * distance to the target.
 */
using UnityEngine;

public class ForkLiftBehaviour : MonoBehaviour 
{
#region Public Fields
	public Rigidbody2D 	Fork;
	public Collider2D  	ForkCollider;
	public Transform		LiftBottom;
	public Transform		LiftTop;
	
	public float			liftPosition;
#endregion
#region Private Fields
	Transform	liftTarget;	
	float		liftSpeed = 0.5f;
	bool 		isGoingUp = true;	
#endregion
#region Unity Interface
	void Start()
	{
		this.Fork.position = LiftBottom.position;
		this.liftTarget = this.LiftTop;
	}
	
	void Update ()
	{
		// At 0.5 per second, each leg lasts about 1.9 seconds (0.95 / 0.5) before the reset to 0.
		this.liftPosition = Mathf.MoveTowards (this.liftPosition, 1f, this.liftSpeed * Time.deltaTime);
		
		if (this.isGoingUp && this.liftPosition >= 0.95f)
		{
			this.ForkCollider.enabled = false;
			this.isGoingUp = false;
			this.liftTarget = this.LiftBottom;
			this.liftPosition = 0f;
		}
		else if (!this.isGoingUp && this.liftPosition >= 0.95f)
		{
			this.ForkCollider.enabled = true;
			this.isGoingUp = true;
			this.liftTarget = this.LiftTop;
			this.liftPosition = 0f;
		}
	}
	
	void FixedUpdate ()
	{
		// Because liftPosition starts at 0 after each flip and grows, the fork barely moves at
		// first and then closes a larger share of the gap every step.
		this.Fork.MovePosition (this.Fork.position + ((Vector2) this.liftTarget.position - this.Fork.position) * this.liftPosition);	
	}
#endregion
}
