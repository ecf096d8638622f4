/*
 * Test character controller: Update samples the joystick and latches jump presses. FixedUpdate
 * applies a horizontal force of 20 per unit of stick input and a one-time upward force of 360 per
 * latched jump.
 */
using UnityEngine;

public class DummyCharacterController : MonoBehaviour 
{
#region Private Fields
	Rigidbody2D myRigidbody;
	Vector2 joystickInput;
	bool	jumpInputReceived;
#endregion
#region Unity Interface
	void Awake ()
	{
		this.myRigidbody = this.rigidbody2D;	
	}
	
    void Start ()
    {
        
    }
	
	void Update () 
	{
		if (Input.GetKeyDown (KeyCode.H))
		{
			// Pressing H sends TestSetupDummy to the level manager, passing this object.
			LevelManager.Instance.SendMessage ("TestSetupDummy", this.gameObject);
		}
		
		joystickInput = InputController.GetJoystickInput ();
		if (InputController.HasJumpButtonBeenPressed ())
		{
			// The press is latched so it survives frames with no FixedUpdate; it is cleared when
			// consumed.
			jumpInputReceived = true;
		}
	}
	
	void FixedUpdate ()
	{
		// Apply horizontal impulse
		this.myRigidbody.AddForce (Vector2.right * joystickInput.x * 20f);
		if (this.jumpInputReceived)
		{
			jumpInputReceived = false;
			this.myRigidbody.AddForce (Vector2.up * 360f);
		}
	}
#endregion
}
