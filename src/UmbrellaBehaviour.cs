/*
 * Update reads the held jump button and the joystick into fields, swaps the Umbrella and
 * UmbrellaUp sprites and plays the matching sound. FixedUpdate turns those fields into forces: an
 * upward force while the button is released, a sideways force within a speed band, and PID torque
 * that leans the body toward the input direction. Collisions high on the body count hits, shake
 * the camera and start the leak. After two hits the UmbrellaUp sprite stays on and the upward
 * force stops. Tilting too far calls the level manager's kill, and Break or BreakAndFlyAway end
 * control.
 */
using UnityEngine;
using System.Collections;

public class UmbrellaBehaviour : MonoBehaviour 
{
	#region Public Fields
	public SpriteRenderer Umbrella;
	public SpriteRenderer UmbrellaUp;
	public ParticleSystem Leak;
	public AudioSource Source;
	
	public SoundEffect SfxUp;
	public SoundEffect SfxDown;
	
	public float MinSpeed = 1f;
	public float MaxSpeed = 6f;
	public float ForwardForce = 10f;
	public float MinVerticalSpeed = -1f;
	public float MaxVerticalSpeed = 1f;
	public float VerticalForce = 4f;
	public float Torque = 30f;
	#endregion
	#region Private Fields
	/// <summary>
	/// Sampled in Update and read in FixedUpdate, so the physics step uses the latest frame's
	/// input.
	/// </summary>
	bool isButtonPressed;
	Transform myTransform;
	Rigidbody2D myRigidbody;
	/// <summary>
	/// Set and cleared only by OnAreaEnter and OnAreaExit; while it is set, the upward force is
	/// withheld.
	/// </summary>
	bool isOutOfBounds;
	/// <summary>
	/// Counts collisions whose contact lies above the height threshold. Above 1 it locks the
	/// UmbrellaUp sprite and removes the upward force; a count of 0 earns the clean achievement.
	/// </summary>
	int hitCount;
	Vector2 joystickInput = Vector2.zero;
	/// <summary>
	/// Proportional and derivative gains only; the integral gain is zero, so the accumulated
	/// integral never affects the torque.
	/// </summary>
	readonly PidController headingController = new PidController (9.244681f, 0f, 0.06382979f);
	/// <summary>
	/// Target up direction of about unit length leaning right (x 0.34, y 0.94); backwardHeading
	/// mirrors it to the left.
	/// </summary>
	readonly Vector3 forwardHeading = new Vector3 (0.34f, 0.94f, 0f);
	readonly Vector3 backwardHeading = new Vector3 (-0.34f, 0.94f, 0f);
	#endregion	
	#region Unity Interface
	
	void Awake ()
	{
		this.myTransform = this.transform;
		this.myRigidbody = this.rigidbody2D;
		this.UmbrellaUp.enabled = false;
	}
	
	void Update ()
	{
		this.isButtonPressed = InputController.IsJumpButtonStillPressed ();
				
		// Once hitCount passes 1, the sprite swap runs a single time and starts the leak sound.
		// From then on, button presses no longer change the sprites.
		if (this.hitCount > 1)
		{
			if (this.Umbrella.enabled)
			{
				this.Umbrella.enabled = false;
				this.UmbrellaUp.enabled = true;
				this.Leak.GetComponent<AudioSource>().Play();
			}
		}
		else if (this.Umbrella.enabled && this.isButtonPressed)
		{
			this.Umbrella.enabled = false;
			this.UmbrellaUp.enabled = true;
			
			LevelManager.Instance.SoundSystem.PlayFromCustomSource (this.Source, this.SfxDown);
		}
		else if (this.UmbrellaUp.enabled && !this.isButtonPressed)
		{
			this.Umbrella.enabled = true;
			this.UmbrellaUp.enabled = false;
            			   
			LevelManager.Instance.SoundSystem.PlayFromCustomSource (this.Source, this.SfxUp);
		}
		
		this.joystickInput = InputController.GetJoystickInput ();
	}
	
	private void FixedUpdate ()
	{
		Vector2 myVelocity = this.myRigidbody.velocity;
		
		if (!this.isButtonPressed)
		{
			// Apply vertical string tension
			if (this.hitCount <= 1 && !this.isOutOfBounds && myVelocity.y < this.MaxVerticalSpeed)
			{
				this.myRigidbody.AddForce (Vector2.up * this.VerticalForce);					
			}						
		}
		// The velocity read at the start of the step is clamped here and written back below;
		// forces added this step act on top of it during the physics step.
		myVelocity.y = Mathf.Clamp (myVelocity.y, this.MinVerticalSpeed, this.MaxVerticalSpeed);
		
		// Apply horizontal force in player's desired direction, up to maximum speed
        if ((joystickInput.x > 0 && myVelocity.x < this.MaxSpeed) ||
			(joystickInput.x < 0 && myVelocity.x > this.MinSpeed))
	    {
		    // Force is added only while still short of the limit in the pushed direction;
		    // otherwise x is clamped to [MinSpeed, MaxSpeed]. With the defaults and no input, x =
		    // 8 becomes 6 and x = 0 becomes 1, so with no push x never drops below MinSpeed.
		    this.myRigidbody.AddForce (Vector2.right * this.joystickInput.x * this.ForwardForce);			
	    }
		else
		{
			myVelocity.x = Mathf.Clamp (myVelocity.x, this.MinSpeed, this.MaxSpeed);
		}
				
	    this.myRigidbody.velocity = myVelocity;
		
		// Orient
		Vector3 heading = Vector3.up;
		if (this.joystickInput.x > 0)
		{
			heading = this.forwardHeading;
		}
		else if (this.joystickInput.x < 0)
		{
			heading = this.backwardHeading;
		}
		// For these near-unit vectors, z of up × heading is the sine of the signed angle to the
		// target, and positive torque turns counter-clockwise toward it. For example, standing
		// upright with right input gives z = -0.34, a proportional torque of about -3.14
		// (clockwise).
		Vector3 error = Vector3.Cross (this.myTransform.up, heading);
		
		float torque = this.headingController.Update (error.z, Time.fixedDeltaTime);
		this.myRigidbody.AddTorque (torque);
		
		// Tilted too far over
		float tiltY = this.myTransform.up.y;
		// An up.y below 0.7 means a tilt of more than about 45.6 degrees from vertical.
		if (tiltY < 0.7f)
		{
			LevelManager.Instance.KillUmbrella();
		}
	}
	#endregion
	#region Public Methods
	/// <summary>
	/// Stops both audio sources and disables this behaviour so Update and FixedUpdate stop; the
	/// leak particle system itself is not stopped here.
	/// </summary>
	public void Break ()
	{
		this.Source.Stop ();
		this.Leak.GetComponent<AudioSource>().Stop();
		
		this.enabled = false;
	}
	
	/// <summary>
	/// Moves the object to the Hair layer and flings it up and left while spinning clockwise with
	/// no angular drag. It silences all effects, drops control and deactivates the object five
	/// seconds later. That coroutine still runs, because disabling a behaviour does not stop its
	/// coroutines.
	/// </summary>
	public void BreakAndFlyAway ()
	{
		this.gameObject.layer = LayerMask.NameToLayer ("Hair");
		this.myRigidbody.velocity = new Vector2 (-5f, 5f);
		this.myRigidbody.angularDrag = 0f;
		this.myRigidbody.angularVelocity = -30f;
		
		this.Source.Stop ();
		this.Leak.Stop ();
		this.Leak.GetComponent<AudioSource>().Stop();
		
		this.enabled = false;
		
		this.StartCoroutine (this.WaitAndDisableUmbrella());
	}
	
	/// <summary>
	/// Unlocks the clean-umbrella achievement only if no high collision was ever counted.
	/// </summary>
	public void UnlockAchievementIfNecessary ()
	{
		if (this.hitCount == 0)
			Steamworks.Instance.UnlockAchievement (Achievement.UmbrellaClean);
	}
	#endregion
	#region Private Interface
	IEnumerator WaitAndDisableUmbrella ()
	{
		yield return new WaitForSeconds (5.0f);
		this.gameObject.SetActive (false);
	}
    /// <summary>
    /// These handlers run only when invoked by name, such as through SendMessage; they toggle
    /// whether the upward force is allowed.
    /// </summary>
    private void OnAreaEnter ()
    {
        this.isOutOfBounds = true;
    }
    private void OnAreaExit ()
    {
        this.isOutOfBounds = false;
    }

    private void OnCollisionEnter2D (Collision2D collisionInfo)
    {
        if (collisionInfo.contacts.Length > 0)
        {
            ContactPoint2D contact = collisionInfo.contacts[0];
            float hitHeight = contact.point.y - this.myTransform.position.y;
            // Only the first contact is checked, and it counts only if it lies more than 1.48
            // units above this object's origin. Each counted hit lengthens the shake, so the
            // second hit shakes for 0.2.
            if (hitHeight > 1.48f)
            {            
                ++this.hitCount;
                LevelManager.Instance.ShakeCamera (0.1f * this.hitCount);
				
				this.Leak.gameObject.SetActive (true);
                this.Leak.transform.position = contact.point;
                // The leak emitter is placed at the contact point and faces against the contact
                // normal.
                this.Leak.transform.forward = -contact.normal;
                this.Leak.Play ();
            }
        }
    }
	#endregion
}
