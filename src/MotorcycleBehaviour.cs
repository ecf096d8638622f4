using UnityEngine;


/// <summary>
/// Motorcycle behaviour.
/// </summary>
public class MotorcycleBehaviour : MonoBehaviour
{
	/// <summary>
	/// Link to the start sfx.
	/// </summary>
	public SoundEffect SfxStart;

	/// <summary>
	/// Link to the running sfx.
	/// </summary>
	public SoundEffect SfxRun;

	/// <summary>
	/// Link to the jump sfx.
	/// </summary>
	public SoundEffect SfxJump;

	/// <summary>
	/// Link to the idle sfx.
	/// </summary>
	public SoundEffect SfxIdle;

	/// <summary>
	/// Link to the audio source.
	/// </summary>
	public AudioSource Source;

	/// <summary>
	/// Minimum speed that the motorcycle should have at any given point in time.
	/// </summary>
	public float MinSpeed = 2.0f;

	/// <summary>
	/// Maximum speed that the motorcycle should have at any given point in time.
	/// </summary>
	public float MaxSpeed = 6.0f;

	/// <summary>
	/// Defines how powerful the movement force should be.
	/// High value: big force.
	/// </summary>
	public float ForwardForce = 30.0f;

	/// <summary>
	/// Defines how powerful the jump force should be.
	/// High value: big force.
	/// </summary>
	public float JumpForce = 1000.0f;

	/// <summary>
	/// Defines how much to rotate the motorcycle when it jumps.
	/// High value: big rotation.
	/// </summary>
	public float JumpTorque = 30.0f;

	/// <summary>
	/// Reference to the left tire joint so that we can kill the motor in breaking scenes.
	/// </summary>
	public HingeJoint2D LeftTire;

	/// <summary>
	/// Reference to the right tire joint so that we can kill the motor in breaking scenes.
	/// </summary>
	public HingeJoint2D RightTire;

	/// <summary>
	/// True if a jump input has been received.
	/// </summary>
	private bool jumpInputReceived;

	/// <summary>
	/// True if the motorcycle has touched the ground before received a jump input.
	/// This is used to differentiate sfx before that moment in time.
	/// False at the beginning of a motorcycle level.
	/// </summary>
	private bool firstJumpHappened;

	/// <summary>
	/// State for the joystick input.
	/// </summary>
	private Vector2 joystickInput = Vector2.zero;

	/// <summary>
	/// Link to the transform component.
	/// </summary>
	private Transform myTransform;

	/// <summary>
	/// Link to the rigid body 2D component.
	/// </summary>
	private Rigidbody2D myRigidbody;

	/// <summary>
	/// Link to the foot sensor.
	/// </summary>
	private Sensor footSensor;

	/// <summary>
	/// Initializes default values for internal variables.
	/// </summary>
	private void Awake()
	{
		myTransform = transform;
		myRigidbody = rigidbody2D;

		footSensor = myTransform.Find("FootSensor").gameObject.GetComponent<Sensor>();
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		LevelManager.Instance.SoundSystem.PlayFromCustomSource(Source, SfxStart);
	}

	/// <summary>
	/// Polls the user input.
	/// </summary>
	private void Update()
	{
		if (InputController.HasJumpButtonBeenPressed() && footSensor.IsColliding)
			jumpInputReceived = true;

		joystickInput = InputController.GetJoystickInput();
	}

	/// <summary>
	/// Performs movement on the physics layer.
	/// </summary>
	private void FixedUpdate()
	{
		// update sensor internal data
		footSensor.InternalUpdate();

		// perform jump if that's required
		if (jumpInputReceived)
		{
			jumpInputReceived = false;
			firstJumpHappened = true;

			myRigidbody.AddForce(Vector2.up * JumpForce);
			myRigidbody.AddTorque(JumpTorque);

			LevelManager.Instance.SoundSystem.PlayFromCustomSource(Source, SfxJump);
		}
		else if (firstJumpHappened && Source.isPlaying == false)
		{
			LevelManager.Instance.SoundSystem.PlayFromCustomSource(Source, SfxIdle);
		}

		Vector2 velocity = myRigidbody.velocity;

		// perform keyboard movement
		if ((joystickInput.x > 0 && velocity.x < MaxSpeed)
			|| (joystickInput.x < 0 && velocity.x > MinSpeed))
		{
			myRigidbody.AddForce(Vector2.right * joystickInput.x * ForwardForce);
		}

		// speed limit
		else
		{
			velocity.x = Mathf.Clamp(velocity.x, MinSpeed, MaxSpeed); 
			myRigidbody.velocity = velocity;
		}

		// death condition for this level
		if (myTransform.up.y < 0.25f)
			LevelManager.Instance.KillMotorcycle();
	}

	/// <summary>
	/// This behaviour is used in chapter 2, when Old Woman damages the motorcycle with a stone.
	/// This disables tire motors thus making it impossible to move the motorcycle.
	/// </summary>
	public void Break()
	{
		// Tire
		LeftTire.enabled = false;
		LeftTire.gameObject.layer = LayerMask.NameToLayer("Box");
		
		RightTire.enabled = false;
		RightTire.gameObject.layer = LayerMask.NameToLayer("Box");
		
		// Body
		myRigidbody.isKinematic = true;
		collider2D.enabled = false;

		// Sound
		Source.Stop();

		// Logic
		enabled = false;
	}
}
