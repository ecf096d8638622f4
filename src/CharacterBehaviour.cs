/*
 * Drives a 2D platformer character on every physics step. It refreshes the head, hip and foot
 * sensors, reads jump and joystick input, and then branches on the state machine's state, read
 * once at the start of the step, to run ground movement, air control, ledge grabbing, rope
 * swinging or box dragging. Jump input moves through a small JumpState progression that
 * ProcessInput, HandleJump, HandleFalloutJump and the state cases advance in turn. Ledges, bikes
 * and umbrellas are handed to a stunt double, and this object comes back through OnStuntFinished
 * or the dismount callbacks. On each active step it then sends velocity, terrain angle and flags
 * to the Animator and records the state and speed it ran with.
 */
using System.Collections;
using UnityEngine;

public class CharacterBehaviour : MonoBehaviour
{
    /// <summary>
    /// Child sensors found by name in Awake. The head and hip sensors are flipped whenever the
    /// facing changes; the foot sensor never is.
    /// </summary>
    private Sensor footSensor;
    private Sensor headSensor;
    private Sensor hipSensor;
    private Transform myTransform;
    private Rigidbody2D myRigidbody;
    /// <summary>
    /// Vertical velocity that HandleJump sets outright, multiplied by SlowMotionScale while in slow
    /// motion.
    /// </summary>
    public float JumpSpeed = 5.0f;
    /// <summary>
    /// Ground force magnitude for HandleMovement. The applied force is scaled by the absolute
    /// joystick x, so half stick gives half of this value.
    /// </summary>
    public float MoveForce = 50.0f;
    /// <summary>
    /// Air-control force for HandleMovementDuringJump. It is replaced by
    /// MoveForceWhileJumpingFromRope while lastRopeId is non-zero.
    /// </summary>
    public float MoveForceWhileJumping = 8.0f;
    public float MoveForceWhileJumpingFromRope = 2.0f;
    public float MoveForceWhileDraggingBox = 50.0f;
    /// <summary>
    /// Replaces MoveForce when the walking direction rises by more than 0.2 in y and no box is
    /// held.
    /// </summary>
    public float MoveForceWhileUphill = 50.0f;
    /// <summary>
    /// Horizontal speed cap on the ground and in the air. A box or a speed zone swaps in a
    /// different cap.
    /// </summary>
    public float MaxWalkingSpeed = 4.0f;
    public float MaxWalkingSpeedWhileDraggingBox = 2.0f;
    public float DownhillJumpSpeed = 8.0f;
    /// <summary>
    /// Horizontal force that HandleJump adds on a Downhill-tagged surface, signed by the joystick
    /// x.
    /// </summary>
    public float DownhillJumpImpulse = 70.0f;

    /// <summary>
    /// Normal under the foot sensor, or Vector2.zero when it hits nothing. IsGrounded is derived
    /// from it, it steers the ground force direction, and it feeds the Terrain Angle parameter.
    /// </summary>
    private Vector2 terrainNormal = Vector2.up;
    private bool isOnDownhill = false;
    private bool isFacingRight = true;
    public GameObject Skirt;
    public GameObject Hair;
    /// <summary>
    /// Cleared at the start of every FixedUpdate. It is set again only when grounded, waiting for
    /// jump input, the hip sensor touches a Box-tagged object and the hold button is down.
    /// </summary>
    private bool isHoldingBox = false;
    /// <summary>
    /// Spring joint on this object. It is enabled while a box is dragged, with the box's rigidbody
    /// as the connected body; its enabled flag records whether a box is attached.
    /// </summary>
    private SpringJoint2D boxJoint;
    /// <summary>
    /// Box mass saved when dragging starts and written back on release. OverrideOriginalBoxMass can
    /// replace it while dragging.
    /// </summary>
    private float originalBoxMass = 1.0f;
    public bool IsHoldingBox { get { return isHoldingBox; } }
    public bool IsFacingRight { get { return isFacingRight; } }

    /// <summary>
    /// While set, maxWalkingSpeedWhileInSpeedZone replaces the walking cap outright, even the
    /// box-dragging cap.
    /// </summary>
    private bool isInSpeedZone = false;
    private float maxWalkingSpeedWhileInSpeedZone = 2.0f;
    /// <summary>
    /// While set, the Terrain Angle parameter is sent as 0 whatever the real surface normal is.
    /// </summary>
    private bool isInFlatZone = false;

    /// <summary>
    /// Progress of one jump. ProcessInput moves WaitingForInput to InputReceived, and HandleJump
    /// moves InputReceived to Jumping. The Jumping/Falling case moves Jumping to Jumped, and
    /// grounded states return Jumped to WaitingForInput once the state passes half its normalized
    /// time.
    /// </summary>
    private enum JumpState : int
    {
        WaitingForInput,
        InputReceived,
        Jumping,
        Jumped,
        Landing
    }

    /// <summary>
    /// Read from InputController in ProcessInput. The previous x is kept so HandleMovement can
    /// detect the step on which the stick was released.
    /// </summary>
    public Vector2 joystickInput = Vector2.zero;
    public float joystickHorizontalInputOnPreviousFrame = 0;
    /// <summary>
    /// Copied from isOnDownhill on every grounded step and left alone while airborne, so it
    /// remembers whether the last ground contact was a downhill. HandleMovementDuringJump skips air
    /// control while it is true.
    /// </summary>
    public bool isJumpingFromDownhill = false;

    /// <summary>
    /// Last state seen when the state changed between active steps. HandleFalloutJump uses it to
    /// allow a jump right after running off an edge.
    /// </summary>
    private PlayerState previousState;
    private JumpState jumpState = JumpState.WaitingForInput;

    private Animator animator;

    /// <summary>
    /// Offset from a ledge transform to where the character must be for hanging (large) or climbing
    /// (small). The x part is mirrored by facing; the y part is added as is.
    /// </summary>
    private readonly Vector2 largeLedgeOffset = new Vector2(0.02f, -0.95f);
    private readonly Vector2 smallLedgeOffset = new Vector2(0.01f, -0.33f);

    /// <summary>
    /// Corner-specific offsets, used with the head sensor for hanging and with the hip sensor for
    /// climbing.
    /// </summary>
    private readonly Vector2 cornerLedgeHeadOffset = new Vector2(0.22f, -0.97f);
    private readonly Vector2 cornerLedgeHipOffset = new Vector2(0.04f, -0.245f);

    // Disabled when jumping and disabling character.
    private Collider2D[] allColliders;
    /// <summary>
    /// Source of the current state, of NormalizedTime for the ledge approach, and target of every
    /// GotoState call.
    /// </summary>
    private StateMachineBehaviour stateMachine;

    private Vector3 currentLocalOffsetForLedge;
    private Vector3 parentDeltaMovement;
    private MobileLedgeBehaviour mobileLedge;

    /// <summary>
    /// Grounded only means the foot sensor produced a non-zero normal this step. ProcessInput
    /// separately accepts the foot sensor's fallout detection for jumps from an edge.
    /// </summary>
    private bool IsGrounded {
        get { return this.terrainNormal != Vector2.zero; }
    }

    /// <summary>
    /// Rotating the terrain normal by -90 or +90 degrees gives the walking direction along the
    /// surface. For a flat normal (0,1), clockwise gives (1,0), which is right, and
    /// counterclockwise gives (-1,0).
    /// </summary>
    private static readonly Quaternion ClockwiseRotation =
        Quaternion.AngleAxis(-90.0f, Vector3.forward);

    private static readonly Quaternion CounterclockwiseRotation =
        Quaternion.AngleAxis(90.0f, Vector3.forward);

    // Rope ----------------------------------------------------------

    private bool IsOnRopeOrJumpingFromRope {
        // lastRopeId stays set after letting go of a rope until the character is grounded and
        // unparented, so this also covers the jump away from the rope.
        get { return this.lastRopeId != 0; }
    }

    /// <summary>
    /// Local position under the parent rope link that the character settles to while hanging or
    /// climbing.
    /// </summary>
    private readonly Vector3 ropeOffset =
        new Vector3(0.0f, -0.5f, 0.0f);

    private bool isHoldingRope = false;
    /// <summary>
    /// Swing direction, +1 or -1. It starts as the sign of the horizontal velocity at grab time and
    /// is negated whenever the stick's sign differs from it.
    /// </summary>
    private float lastJoystickDirection = 0.0f;
    /// <summary>
    /// Force pushed into the rope link each step. It is set to 4 on grab and to 3 on each direction
    /// change, then decays toward 0 by 0.5 per second of fixed time.
    /// </summary>
    private float swingForce = 0;
    /// <summary>
    /// While true, the swing pushes in lastJoystickDirection even with no stick input. It ends once
    /// the link's velocity sign differs from that direction.
    /// </summary>
    private bool isInitialSwing = false;

    /// <summary>
    /// Id of the most recently grabbed rope; 0 means none. GrabRope refuses the same id again, so a
    /// character jumping off a rope cannot re-grab it until this is reset on the ground.
    /// </summary>
    private int lastRopeId = 0;

    private Rigidbody2D parentRopeLinkRigidbody;
    private RopeLink parentRopeLink;

    /// <summary>
    /// Climb direction sent to the animator as RopeState: 1 for up, -1 for down, 0 for still or
    /// blocked at the rope's end.
    /// </summary>
    private int ropeState = 0;

    // -----------

    private bool isPoisoned = false;

    /// <summary>
    /// Vector from the character to the ledge target, captured once in PrepareToApproachLedge. The
    /// ApproachingLedge case spreads it over the animation by normalized time.
    /// </summary>
    private Vector3 totalOffsetToReachLedge = new Vector3();
    /// <summary>
    /// Normalized time of the previous approach step, so that each step moves only by the progress
    /// made since then.
    /// </summary>
    private float previousNormalizedTime;
    /// <summary>
    /// Ledge position on the previous step, so the displacement of a moving ledge can be added to
    /// the approach.
    /// </summary>
    private Vector3 previousLedgePosition = new Vector3();
    private Transform ledgeTransform;

    // Final position when the character reaches the ledge.
    private Vector3 positionByTheLedge;

    /// <summary>
    /// Stunt state chosen when a ledge is detected. It is handed to the stunt double when the state
    /// reaches ReachedLedge.
    /// </summary>
    private PlayerState desiredStunt;

    /// <summary>
    /// True from PrepareToApproachLedge until ReachedLedge. It blocks new ledge grabs in the
    /// Jumping/Falling case and is sent to the animator.
    /// </summary>
    private bool isApproachingLedge = false;

    public SoundSystem SoundSystem;

    /// <summary>
    /// True only when the foot sensor hits nothing and also reports no distance reading.
    /// </summary>
    private bool isOverAbyss = false;

    /// <summary>
    /// Played while the last recorded state is Sliding, and stopped and cleared in every other
    /// state.
    /// </summary>
    private ParticleSystem particleTrail;

    private SmoothRigidbodyDynamicRendering dynamicRigidbodyRendering;

    /// <summary>
    /// Velocity sent to the animator on the last active step. While holding a rope this is the rope
    /// link's velocity.
    /// </summary>
    public Vector2 CurrentSpeed = new Vector2();
    /// <summary>
    /// State the last active step ran with. It starts as InTransition and is written at the end of
    /// each active FixedUpdate, so it lags GotoState calls by one step.
    /// </summary>
    public PlayerState CurrentState = PlayerState.InTransition;

    /// <summary>
    /// Caches components and child sensors. The FootSensor, HeadSensor, HipSensor and
    /// Armature/Trail children must exist under this transform for these lookups to succeed.
    /// </summary>
    void Awake()
    {
        this.myTransform = this.transform;
        this.myRigidbody = this.rigidbody2D;

        this.footSensor = this.myTransform.Find("FootSensor").GetComponent<Sensor> ();
        this.headSensor = this.myTransform.Find("HeadSensor").GetComponent<Sensor> ();
        this.hipSensor = this.myTransform.Find("HipSensor").GetComponent<Sensor> ();

        this.animator = GetComponent<Animator>();
        this.boxJoint = GetComponent<SpringJoint2D>();
        // Every Collider2D on this object. They are switched off and on together around rope
        // hanging and ledge approaches, while the body is kinematic.
        this.allColliders = GetComponents<Collider2D>();

        this.stateMachine = GetComponent<StateMachineBehaviour>();
        this.dynamicRigidbodyRendering = GetComponent<SmoothRigidbodyDynamicRendering>();

        this.particleTrail = this.myTransform.FindChild("Armature/Trail").GetComponent<ParticleSystem>();
    }

    void Start()
    {
    }

    /// <summary>
    /// Jump button state from the previous ProcessInput call, used to detect the press edge.
    /// </summary>
    private bool isJumpButtonDown = false;

    /// <summary>
    /// Advances jumpState from the button and reads the joystick. On a rope only a fresh press
    /// counts. Otherwise, holding the button while waiting is enough when grounded or at a detected
    /// fallout edge, and releasing it before HandleJump uses the request cancels it.
    /// </summary>
    void ProcessInput()
    {
        bool isJumpButtonStillDown = Input.GetButton("Jump");
        // True only on the first step the button is down: down now and up on the last call.
        bool isNewJumpInput = isJumpButtonStillDown && !this.isJumpButtonDown;
        this.isJumpButtonDown = isJumpButtonStillDown;

        if (this.isHoldingRope)
        {
            if (isNewJumpInput)
            {
                this.jumpState = JumpState.InputReceived;
            }
        }
        else if(jumpState == JumpState.WaitingForInput && isJumpButtonStillDown)
        {
            Trace.Log(TracingOptions.Character,
                             "{0} - Grounded:{1}, Fallout:{2}",
                             Time.realtimeSinceStartup, this.IsGrounded, this.footSensor.IsDetectingFallout);

            // Handles the case when one of the sensors detect the ground
            // but the terrain normal is large (jump from the edge of platform)
            if (this.IsGrounded || this.footSensor.IsDetectingFallout)
            {
                this.jumpState = JumpState.InputReceived;
            }
        }
        else if(jumpState == JumpState.InputReceived && !isJumpButtonStillDown)
        {
            // The button was released before the jump fired, for example while falling and waiting
            // for a fallout jump, so the request is dropped.
            this.jumpState = JumpState.WaitingForInput;
        }

        // Last step's x is kept before being overwritten, for the stick-release brake in
        // HandleMovement.
        this.joystickHorizontalInputOnPreviousFrame = this.joystickInput.x;
        this.joystickInput = InputController.GetJoystickInput();
    }

    public bool SlowMotionMode = false;
    private bool isInSlowMotion = false;
    public float SlowMotionScale = 0.72f;

    /// <summary>
    /// Acts only when SlowMotionMode is on, and only on entering slow motion. It sets gravity scale
    /// to 0.5 and scales velocity by SlowMotionScale, so with 0.72 an upward speed of 5 becomes
    /// 3.6.
    /// </summary>
    private void EnterSlowMotionIfNecessary() {
        if (!this.SlowMotionMode)
            return;

        if(!this.isInSlowMotion) {
            Trace.Log(TracingOptions.Character, "<b>Enter Slow Motion!</b>");
            this.myRigidbody.gravityScale = 0.5f;
            this.myRigidbody.velocity *= this.SlowMotionScale;
            this.isInSlowMotion = true;
        }
    }

    /// <summary>
    /// Undoes Enter while slow motion is active. It sets gravity scale to 0.9 and divides velocity
    /// by SlowMotionScale, so 3.6 goes back to 5 if nothing changed it meanwhile.
    /// </summary>
    private void ExitSlowMotionIfNecessary() {
        if (!this.SlowMotionMode)
            return;
        
        if(this.isInSlowMotion) {
            Trace.Log(TracingOptions.Character, "<b>Exit Slow Motion!</b>");
            this.myRigidbody.gravityScale = 0.9f;
            this.myRigidbody.velocity /= this.SlowMotionScale;
            this.isInSlowMotion = false;
        }
    }

    /// <summary>
    /// Order per physics step: read the state once, refresh the sensors, derive ground info,
    /// process input, update rope and box flags, then dispatch. The dispatch uses the state read at
    /// the start, so GotoState calls made during this step only change behaviour from the next step
    /// on.
    /// </summary>
    void FixedUpdate()
    {
        var stateFrozenAtTheBeginningOfThisLoop = this.stateMachine.GetCurrentState();

        // Sensors are refreshed here before any check, so everything below sees this step's
        // readings.
        this.headSensor.InternalUpdate();
        this.hipSensor.InternalUpdate();
        this.footSensor.InternalUpdate();

        if(this.CurrentState != stateFrozenAtTheBeginningOfThisLoop)
        {
            // previousState only changes when the state differs from the one recorded on the last
            // active step.
            this.previousState = this.CurrentState;
        }

        // Both flags are cleared on every step and set again only in the grounded block below, so
        // they turn false as soon as the foot contact is lost.
        this.isHoldingBox = false;
        this.isOnDownhill = false;

        if(this.footSensor.IsColliding)
        {
            // A foot hit supplies the surface normal, which makes IsGrounded true.
            this.terrainNormal = this.footSensor.Info.Value.normal;
            this.isOverAbyss = false;
        }
        else
        {
            this.terrainNormal = Vector2.zero;
            // No hit means not grounded. The character counts as over an abyss only if the sensor
            // has no distance reading at all.
            this.isOverAbyss = !this.footSensor.CurrentDistance.HasValue;
        }

        this.ProcessInput();

        if(this.IsGrounded)
        {
            // Downhill is decided by the tag of the object under the foot, not by the slope of the
            // normal.
            this.isOnDownhill = this.footSensor.Info.Value.transform.CompareTag("Downhill");
            this.isJumpingFromDownhill = this.isOnDownhill;

            if (this.jumpState == JumpState.WaitingForInput)
            {
                // A box is held only when no jump is in progress, the hip sensor touches a
                // Box-tagged object and the hold button is down.
                this.isHoldingBox = this.hipSensor.IsColliding && this.hipSensor.Info.Value.transform.CompareTag("Box") && InputController.IsHoldButtonDown;
            }

            // We reset the rope id when we are grounded...
            // ...unless our parent is a rope link.
            if (lastRopeId != 0 && this.myTransform.parent == null) 
            {
                Trace.Log(TracingOptions.Character, "Resetting rope id.");
                lastRopeId = 0;
            }
        }

        // Slow motion follows the frozen state: it is on while Jumping or Falling and off in every
        // other state.
        if (stateFrozenAtTheBeginningOfThisLoop == PlayerState.Jumping ||
            stateFrozenAtTheBeginningOfThisLoop == PlayerState.Falling) {
            this.EnterSlowMotionIfNecessary();
        } else {
            this.ExitSlowMotionIfNecessary();
        }

        this.SoundSystem.InternalUpdate(
            stateFrozenAtTheBeginningOfThisLoop,
            this.myTransform.position);

        // The trail follows CurrentState, which is last step's state, not the frozen state.
        if (this.CurrentState == PlayerState.Sliding)
        {
            if (!particleTrail.isPlaying)
            {
                particleTrail.Play();
            }
        }
        else
        {
            if (particleTrail.isPlaying)
            {
                particleTrail.Stop();
                particleTrail.Clear();
            }
        }

        // Runs before the state dispatch, so the spring joint already matches this step's
        // isHoldingBox when movement runs.
        this.HandleInteractionWithBox();

        switch(stateFrozenAtTheBeginningOfThisLoop)
        {
            case PlayerState.InTransition:
                {

                    break;
                }

            case PlayerState.Unstable:
            {
                // Adds a random push with x in [-25, 25] and y in [-20, 0], never upward, to shake
                // a wedged body free. Normal movement and jumping still run after it.
                Trace.Log(TracingOptions.Character, "Getting unstuck...");
                this.myRigidbody.AddForce(
                    new Vector2(Random.Range(-25.0f, 25.0f), Random.Range(-20.0f, 0.0f)));

                this.HandleMovementAndJump();

                break;
            }

        case PlayerState.IdleToRunning:
        case PlayerState.LandingToRunning:
        case PlayerState.Idle: 
        case PlayerState.Sliding: 
        case PlayerState.Running: 
        case PlayerState.Landing:
        case PlayerState.InTransitionFallingToLanding:
            {
                // If the player presses the jump button quickly (less than half waiting state),
                    // we react as if he was still pressing it. All we need to do 
                    // is to just go back to the waiting state.
                if (this.jumpState == JumpState.Jumped && this.stateMachine.NormalizedTime > 0.5f) {
                    this.jumpState = JumpState.WaitingForInput;
                }

                // Ground

                if (stateFrozenAtTheBeginningOfThisLoop == PlayerState.Sliding && !this.isFacingRight) {
                    this.headSensor.FlipDirection();
                    this.hipSensor.FlipDirection();
                    this.isFacingRight = true;

                    this.FlipAvatar(this.isFacingRight);
                }

                this.HandleMovementAndJump();

                break;
            }

            case PlayerState.RunningToIdle: 
            {
                // Fast forward the transition if the player requests.
                if(this.joystickInput.x != 0) {
                    // Any horizontal stick input skips the rest of the run-to-idle transition.
                    Trace.Log(TracingOptions.Character, "Fast forward...");
                    this.stateMachine.GotoState(PlayerState.Idle);
                }
                    
                this.HandleMovementAndJump();

                break;
            }

            case PlayerState.HoldingToPushing: 
            case PlayerState.HoldingToPulling: 
            case PlayerState.Holding: 
            case PlayerState.Pushing: 
            case PlayerState.Pulling:
            {
                // Box states only move the character and never jump. HandleMovement also skips the
                // avatar flip while a box is held.
                this.HandleMovement();
                break;
            }

            case PlayerState.Jumping:
            case PlayerState.Falling:
            {
                // The first airborne step after HandleJump marks the jump as spent.
                if(this.jumpState == JumpState.Jumping) {
                    this.jumpState = JumpState.Jumped;
                }

                if(this.isPoisoned) {
                    // A poisoned character dies on its first airborne step instead of waiting out
                    // the coroutine.
                    this.GetComponent<MortalBehaviour>().Kill();
                    break;
                }

                // While approaching a ledge, the rest of this case is skipped, including air
                // control.
                if(this.isApproachingLedge) { // So that we avoid performing another stunt while we are approaching another ledge.
                    break;
                }

                // The hip check runs before the head check, so climbing onto a ledge wins over
                // hanging from it.
                if(this.hipSensor.IsColliding) { // try to grab ledges
                    // Requires being airborne, or being grounded while still holding jump, for
                    // example when jumping against a ledge at hip height.
                    if(!this.IsGrounded || InputController.IsJumpButtonStillPressed()) {
                        // flip is -1 when facing right, so the x offset is subtracted. A small
                        // ledge at (10, 5) faced from the left gives a target of (9.99, 4.67).
                        float flip = this.isFacingRight ? -1.0f : 1.0f;
                        var ledgeTransform = this.hipSensor.Info.Value.collider.transform;
                        var positionByLedge = ledgeTransform.position;
                        // Idle serves as a sentinel. If the hip hit has none of the Ledge,
                        // SharpLedge or Corner tags, no stunt starts and control falls through to
                        // the head check.
                        var stunt = PlayerState.Idle; // this will be used as a flag
                        
                        if(ledgeTransform.CompareTag("Ledge")) {
                            stunt = PlayerState.ClimbingSmallLedge;
                            positionByLedge.x += flip * this.smallLedgeOffset.x;
                            positionByLedge.y += this.smallLedgeOffset.y;
                        } else if(ledgeTransform.CompareTag("SharpLedge")) {
                            stunt = PlayerState.ClimbingSmallSharpLedge;
                            positionByLedge.x += flip * this.smallLedgeOffset.x;
                            positionByLedge.y += this.smallLedgeOffset.y;
                        } else if(ledgeTransform.CompareTag("Corner")) {
                            stunt = PlayerState.ClimbingSmallCorner;
                            positionByLedge.x += flip * this.cornerLedgeHipOffset.x;
                            positionByLedge.y += this.cornerLedgeHipOffset.y;
                        }
                        
                        if (stunt != PlayerState.Idle) {
                            this.PrepareToApproachLedge(stunt, positionByLedge, ledgeTransform);
                            
                            if (stateFrozenAtTheBeginningOfThisLoop == PlayerState.Falling)
                            {
                                SoundSystem.PlayLandingOnLedge();
                            }
                            else
                            {
                                SoundSystem.PlayClimbingSmallLedge();
                            }

                            break;
                        }
                    }
                }

                // Any head contact leads to a hang. Tags other than Corner, SharpLedge and Slope
                // use HangingOnLedge with the large offset.
                if(this.headSensor.IsColliding) { // try to hang from ledges
                    if(!this.IsGrounded || InputController.IsJumpButtonStillPressed()) {
                        float flip = this.isFacingRight ? -1.0f : 1.0f;
                        var ledgeTransform = this.headSensor.Info.Value.collider.transform;
                        var positionByLedge = ledgeTransform.position;

                        var stunt = PlayerState.HangingOnLedge;

                        if(ledgeTransform.CompareTag("Corner")) {
                            stunt = PlayerState.HangingOnCorner;
                            positionByLedge.x += flip * this.cornerLedgeHeadOffset.x;
                            positionByLedge.y += this.cornerLedgeHeadOffset.y;
                        } else if(ledgeTransform.CompareTag("SharpLedge")) {
                            stunt = PlayerState.HangingOnSharpLedge;
                            positionByLedge.x += flip * this.largeLedgeOffset.x;
                            positionByLedge.y += this.largeLedgeOffset.y;
                        } else if(ledgeTransform.CompareTag("Slope")) {
                            stunt = PlayerState.HangingOnSlope;
                            positionByLedge.x += flip * this.largeLedgeOffset.x;
                            positionByLedge.y += this.largeLedgeOffset.y;
                        } else {
                            positionByLedge.x += flip * this.largeLedgeOffset.x;
                            positionByLedge.y += this.largeLedgeOffset.y;
                        }

                        // Rubble plays only for static ledge objects.
                        if (ledgeTransform.gameObject.isStatic) {
                            LevelManager.Instance.Rubble.Play(ledgeTransform.position);
                        }

                        // The grab sound plays only when falling onto a plain or sharp ledge;
                        // corners and slopes stay silent here.
                        if (stateFrozenAtTheBeginningOfThisLoop == PlayerState.Falling) {
                            if(stunt == PlayerState.HangingOnLedge ||
                               stunt == PlayerState.HangingOnSharpLedge) {
                                this.SoundSystem.PlayGrab();
                            }
                        }

                        PrepareToApproachLedge(stunt, positionByLedge, ledgeTransform);
                        break;
                    }
                }
                    
                // If we are falling to our death, let's try to get unstuck by jumping
                // and messing around.
                if (!this.isHoldingRope
                    && stateFrozenAtTheBeginningOfThisLoop == PlayerState.Falling 
                    && !this.IsGrounded 
                    && this.myRigidbody.velocity == Vector2.zero) {
                    // Falling with exactly zero velocity, no ground and no rope means the body is
                    // wedged. The Unstable state applies random forces on the following steps.
                    this.stateMachine.GotoState(PlayerState.Unstable);
                }

                // Air control runs on every airborne step that reached this point. The fallout
                // jump is tried only while Falling, for a jump pressed just after leaving the
                // ground.
                this.HandleMovementDuringJump();
                
                if(stateFrozenAtTheBeginningOfThisLoop == PlayerState.Falling) {
                    this.HandleFalloutJump();
                }

                break;
            }

            case PlayerState.HangingOnRope:
            {
                this.HandleInteractionWithRope();
                break;
            }

            case PlayerState.ClimbingRopeUp:
            case PlayerState.ClimbingRopeDown:
            {
                this.HandleInteractionWithRope();
                break;
            }

            // Snaps to the rope offset and returns straight to HangingOnRope.
            case PlayerState.IdleOnRope:
            {
                this.myTransform.localPosition = this.ropeOffset;
                this.stateMachine.GotoState(PlayerState.HangingOnRope);
                break;
            }
                
            // Moves the kinematic body by the share of totalOffsetToReachLedge that matches the
            // animation's progress, plus the ledge's own movement. With a total of (1, 0.5) and
            // normalized time going from 0.2 to 0.3 on a still ledge, the body moves (0.1, 0.05).
            case PlayerState.ApproachingLedge: { // the state is controlled by 'Ledge' transform
                var thisFramesLedgePosition = this.ledgeTransform.position;
                var deltaMovementFromLedge = thisFramesLedgePosition - this.previousLedgePosition;

                // The final target moves with the ledge, so the stunt double starts at the right
                // spot on a moving ledge.
                this.positionByTheLedge += deltaMovementFromLedge;

                var currentNormalizedTime = this.stateMachine.NormalizedTime;
                var offsetForThisFrame = (currentNormalizedTime - this.previousNormalizedTime) * this.totalOffsetToReachLedge + deltaMovementFromLedge;

                this.previousLedgePosition = this.ledgeTransform.position;
                this.previousNormalizedTime = currentNormalizedTime;

                this.myRigidbody.position += (Vector2) offsetForThisFrame;
                break;
            }
                
            case PlayerState.ReachedLedge: {
                Trace.Log(TracingOptions.Character, "Reached ledged.");

                // Ends the approach, which lets ledge grabs happen again after the stunt.
                this.isApproachingLedge = false;

                // The stunt double plays the stunt from positionByTheLedge and calls
                // OnStuntFinished when it is done.
                LevelManager.Instance.StuntDouble.PerformStunt(
                    this.desiredStunt,
                    this.isFacingRight,
                    this.ledgeTransform,
                    this.positionByTheLedge,
                    this.OnStuntFinished);

                // Deactivated only after the call above, so the rest of this step takes the
                // inactive branch at the end of FixedUpdate.
                this.gameObject.SetActive(false);
                break;
            }

            default: break;
        }

        // Update animator data
        if (this.gameObject.activeSelf)
        {
            // On the step this object was deactivated, the animator update is skipped and the body
            // is placed at the stunt double's position instead.
            var velocity = this.myRigidbody.velocity;

            // While hanging, the rope link's velocity drives the animation, because the kinematic
            // character body does not carry it.
            if (this.isHoldingRope && this.parentRopeLinkRigidbody != null)
            {
                velocity = this.parentRopeLinkRigidbody.velocity;
            }

            SendFloatToAnimator("Vertical Speed", velocity.y);
            SendFloatToAnimator("Horizontal Speed", velocity.x);
            SendFloatToAnimator("Absolute Speed", Mathf.Abs(velocity.x));
            // Angle between up and the normal, signed by the normal's x and negated when facing
            // right. A normal of (0.5, 0.866) is 30 degrees with sign +1, so facing right sends
            // -30 and facing left sends 30.
            SendFloatToAnimator("Terrain Angle", (this.isInFlatZone ? 0 : Vector3.Angle( Vector3.up, this.terrainNormal ) % 360) * Mathf.Sign( this.terrainNormal.x ) * ( this.isFacingRight ? -1 : 1 ) );
            SendBoolToAnimator("Is Facing Right", this.isFacingRight);
            SendBoolToAnimator("Is Grounded", IsGrounded);
            SendBoolToAnimator("Is Holding a Box", this.isHoldingBox);
            SendBoolToAnimator("Is on a Downhill", this.isOnDownhill);
            SendBoolToAnimator("Is Receiving Input", this.joystickInput.magnitude > 0);
            SendBoolToAnimator("Is over Abyss", this.isOverAbyss);
            SendBoolToAnimator("Is Holding Rope", this.isHoldingRope);
            SendBoolToAnimator("Is Approaching Ledge", this.isApproachingLedge);

            // Recorded only on active steps, which is what makes CurrentState lag the state
            // machine by one step.
            this.CurrentState = stateFrozenAtTheBeginningOfThisLoop;
            this.CurrentSpeed = velocity;
        } else {
         // Stunt double will set us back to life...
            this.myRigidbody.position = LevelManager.Instance.StuntDouble.transform.position;
        }
    }

    /// <summary>
    /// Records the stunt and target and measures the offset from the current position. It resets
    /// progress to 0, then makes the body kinematic with colliders off, so the ApproachingLedge
    /// case can move it directly. Finally it switches the state machine to the stunt state.
    /// </summary>
    void PrepareToApproachLedge(PlayerState targetStunt, Vector3 ledgePositionPlusOffset, Transform ledgeTransform) {
        Trace.Log(TracingOptions.Character, "Prepare to approach ledge towards {0}!", targetStunt);

        this.isApproachingLedge = true;
        this.desiredStunt = targetStunt;
        this.positionByTheLedge = ledgePositionPlusOffset;
        this.ledgeTransform = ledgeTransform;

        this.totalOffsetToReachLedge =
            ledgePositionPlusOffset - this.myTransform.position;

        // Starting the ledge tracking from its current position makes the first step add no ledge
        // motion.
        this.previousLedgePosition = this.ledgeTransform.position;
        this.previousNormalizedTime = 0;

        this.TurnOffColliders();
        this.myRigidbody.isKinematic = true;
        this.stateMachine.GotoState(this.desiredStunt);
    }

    /// <summary>
    /// Thin wrappers over Animator.SetFloat and SetBool, used by every parameter update in this
    /// class.
    /// </summary>
    void SendFloatToAnimator(string id, float parameterValue)
    {
        this.animator.SetFloat(id, parameterValue);
    }

    void SendBoolToAnimator(string id, bool parameterValue)
    {
        this.animator.SetBool(id, parameterValue);
    }

    /// <summary>
    /// Callback from the stunt double. It restores position, colliders and dynamic physics,
    /// reactivates the object, takes over the velocity of whatever the stunt ended on and clears
    /// the flat zone. It then sets the terrain angle directly and resets the smoothed rendering's
    /// stored physics position.
    /// </summary>
    void OnStuntFinished(Vector3 finalPosition, Vector2 parentVelocity, float destinationTerrainAngle) {
        Trace.Log(TracingOptions.Character, "CharacterBehaviour::OnStuntFinished(): Parent Velocity: {0}, Terrain Angle: {1}", parentVelocity, destinationTerrainAngle);

        this.myTransform.position = finalPosition;
        this.TurnOnColliders();

        this.myRigidbody.isKinematic = false;

        this.gameObject.SetActive(true);

        this.myRigidbody.velocity = parentVelocity;
        this.ExitFlatZone();
        
        this.SendFloatToAnimator("Terrain Angle", destinationTerrainAngle);
        this.dynamicRigidbodyRendering.ResetPhysicsPosition();
    }

    /// <summary>
    /// When unparented, the character enters Poisoned and dies after 3 seconds or on its next
    /// airborne step, whichever comes first. When parented, as on a rope, it dies immediately.
    /// </summary>
    public void OnPoisoned()
    {
    if(this.myTransform.parent == null) {
            Trace.Log(TracingOptions.Character, "CharacterBehaviour::OnPoisoned()");

            this.isPoisoned = true;
            this.stateMachine.GotoState(PlayerState.Poisoned);

            StartCoroutine(this.WaitAndSuicide());
        } else {
            this.GetComponent<MortalBehaviour>().Kill();
        }


    }

    /// <summary>
    /// Kills the character after three seconds of game time.
    /// </summary>
    IEnumerator WaitAndSuicide()
    {
        yield return new WaitForSeconds(3.0f);
        this.GetComponent<MortalBehaviour>().Kill();
    }

    /// <summary>
    /// Hands control to the stunt double at an offset of (-0.2, 0.05) from the bike. It forces the
    /// sound system into Idle, then deactivates; OnGettingOffBike brings the character back.
    /// </summary>
    public void RideBike(Transform bikeTransform) {
        Trace.Log(TracingOptions.Character, "CharacterBehaviour::RideBike()");

        LevelManager.Instance.StuntDouble.PerformStunt(
            PlayerState.RidingBike,
            this.isFacingRight,
            bikeTransform,
            bikeTransform.position + new Vector3(-0.2f, 0.05f, 0.0f),
            this.OnGettingOffBike);

        this.SoundSystem.InternalUpdate(PlayerState.Idle, this.myTransform.position);

        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Ignores the passed terrain angle and uses 0, then tells the level manager that the bike was
    /// dismounted.
    /// </summary>
    public void OnGettingOffBike(Vector3 finalPosition, Vector2 parentVelocity, float destinationTerrainAngle)
    {
        Trace.Log(TracingOptions.Character, "CharacterBehaviour::OnGettingOffBike()");

        this.OnStuntFinished(finalPosition, parentVelocity, 0.0f);

        LevelManager.Instance.DismountBike();
    }

    /// <summary>
    /// Same hand-off as RideBike, with the umbrella offset (-0.22, 0.05) and OnGettingOffUmbrella
    /// as the return path.
    /// </summary>
    public void RideUmbrella(Transform startTransform) {
        Trace.Log(TracingOptions.Character, "CharacterBehaviour::RideUmbrella()");

        LevelManager.Instance.StuntDouble.PerformStunt(
            PlayerState.RidingUmbrella,
            this.isFacingRight,
            startTransform,
            startTransform.position + new Vector3(-0.22f, 0.05f, 0.0f),
            this.OnGettingOffUmbrella);

        this.SoundSystem.InternalUpdate(PlayerState.Idle, this.myTransform.position);

        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Passes 0 as the terrain angle, then tells the level manager that the umbrella was
    /// dismounted.
    /// </summary>
    public void OnGettingOffUmbrella(Vector3 finalPosition, Vector2 parentVelocity, float destinationTerrainAngle)
    {
        Trace.Log(TracingOptions.Character, "CharacterBehaviour::OnGettingOffUmbrella()");

        this.OnStuntFinished(finalPosition, parentVelocity, 0.0f);

        LevelManager.Instance.DismountUmbrella();
    }

    //////////////////////////////////////////////////////////////////////////
    // ROPE
    //////////////////////////////////////////////////////////////////////////

    public void GrabRope(RopeLink ropeLink) {
        // Grabs only while Jumping or Falling, while unparented, and when the rope id differs from
        // lastRopeId. Vertical velocity is dropped and the horizontal part is given to the link,
        // so running into a rope sets it swinging.
        if (this.CurrentState == PlayerState.Jumping ||
            this.CurrentState == PlayerState.Falling) {

            if (this.myTransform.parent == null &&
                this.lastRopeId != ropeLink.Id) {
                Trace.Log(TracingOptions.Character, "GrabRope(): {0}", ropeLink.Id);

                this.lastRopeId = ropeLink.Id;

                var totalVelocity = this.myRigidbody.velocity;
                totalVelocity.y = 0;

                this.myRigidbody.isKinematic = true;
                this.TurnOffColliders();

                // Turning fixedAngle off lets the body rotate with the link; it is turned back on
                // when letting go.
                this.myRigidbody.fixedAngle = false;

                // Parenting to the link carries the kinematic character along with the swing.
                this.myTransform.parent = ropeLink.transform;
                this.myTransform.localPosition = new Vector3(this.ropeOffset.x, this.ropeOffset.y, 0);

                this.isInitialSwing = true;
                this.swingForce = 4.0f;
                // Mathf.Sign returns 1 for zero, so grabbing with no horizontal velocity starts
                // the initial swing to the right.
                this.lastJoystickDirection = Mathf.Sign(totalVelocity.x);
                this.parentRopeLink = ropeLink;
                this.parentRopeLinkRigidbody = ropeLink.rigidbody2D;
                this.parentRopeLinkRigidbody.velocity = totalVelocity;

                // Clears any pending jump, so only a fresh press after grabbing releases the rope.
                this.jumpState = JumpState.WaitingForInput;
                this.isHoldingRope = true;

                this.stateMachine.GotoState(PlayerState.HangingOnRope);
            } else {
                Trace.Log(TracingOptions.Character, "Ignoring GrabRope(): {0}", ropeLink.Id);
            }
        } else {
            Trace.Log(TracingOptions.Character, "Ignoring GrabRope(): {0}", ropeLink.Id);
        }
    }

    /// <summary>
    /// A stick pushed nearly fully up (above 0.9) or down (below -0.9) climbs. Local y slides
    /// toward ropeOffset.y at 0.5 units per second. Once at or past it in the climbing direction,
    /// the character reparents to the next link, which keeps its world position, so its local y is
    /// now measured from that link. At the rope's end ropeState drops to 0 and the character stops
    /// moving.
    /// </summary>
    private void FollowTheRope()
    {
        if (this.joystickInput.y > 0.9f)
        {
            Trace.Log(TracingOptions.Character, "Climb up!");

            this.ropeState = 1;

            // Climb up
            if (this.myTransform.localPosition.y >= this.ropeOffset.y)
            {
                if (this.parentRopeLink.CanClimbUp)
                {
                    this.parentRopeLink = this.parentRopeLink.UpperLink;
                    this.myTransform.parent = this.parentRopeLink.transform;
                    this.parentRopeLinkRigidbody = this.myTransform.parent.rigidbody2D;
                }
                else
                {
                    this.ropeState = 0;
                }
            }
        }
        else if (this.joystickInput.y < -0.9f)
        {
            Trace.Log(TracingOptions.Character, "Climb down!");

            this.ropeState = -1;

            // Climb down
            if (this.myTransform.localPosition.y <= this.ropeOffset.y)
            {
                if (this.parentRopeLink.CanClimbDown)
                {
                    this.parentRopeLink = this.parentRopeLink.LowerLink;
                    this.myTransform.parent = this.parentRopeLink.transform;
                    this.parentRopeLinkRigidbody = this.myTransform.parent.rigidbody2D;
                }
                else
                {
                    this.ropeState = 0;
                }
            }
        }
        else
        {
            this.ropeState = 0;
        }

        if (this.ropeState != 0)
        {
            this.myTransform.localPosition = new Vector3(
                this.ropeOffset.x,
                Mathf.MoveTowards(this.myTransform.localPosition.y, this.ropeOffset.y, 0.5f * Time.fixedDeltaTime),
                0);
        }

        this.animator.SetInteger("RopeState", this.ropeState);
        // Cancels any rotation relative to the link on every step.
        this.myTransform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// With a pending jump, the character lets go. It unparents, restores rotation lock, dynamics
    /// and colliders, and takes the link's velocity with x boosted by 20%, then flips and jumps. A
    /// link velocity of (2, -1) becomes (2.4, -1), and HandleJump then sets y to JumpSpeed.
    /// </summary>
    private void HandleInteractionWithRope()
    {
        if (this.myTransform.parent == null)
        {
            Trace.LogWarning(TracingOptions.Character, "Attempt to interact with rope while not parented!");
            return;
        }

        if (this.jumpState == JumpState.InputReceived)
        {
            var parentVelocity = this.myTransform.parent.rigidbody2D.velocity;
            this.myTransform.parent = null;

            this.myRigidbody.fixedAngle = true;
            this.myTransform.localRotation = Quaternion.identity;
            this.myRigidbody.isKinematic = false;

            this.TurnOnColliders();

            var totalVelocity = parentVelocity;
            totalVelocity.x *= 1.2f;
            this.myRigidbody.velocity = totalVelocity;

            this.parentRopeLinkRigidbody = null;

            this.isHoldingRope = false;

            this.FlipAvatarIfNecessary();
            this.HandleJump();

            return;
        }

        this.FollowTheRope();

        // The initial swing ends once the link swings opposite to the grab direction.
        if(this.isInitialSwing)
        {
            if(this.lastJoystickDirection != Mathf.Sign(this.parentRopeLinkRigidbody.velocity.x))
            {
                this.isInitialSwing = false;
            }
        }

        // Mathf.Sign(0) is 1, so a neutral stick counts as pointing right, and the direction flips
        // when the last direction was left.
        if (Mathf.Sign(this.joystickInput.x) != Mathf.Sign(this.lastJoystickDirection))
        {
            this.lastJoystickDirection *= -1;

            // If we are merely holding a stationary rope,
            // the first time we shake the rope will failed
            // due to the fact that our velocity is zero.
            //
            // To counteract this effect, we add a small
            // momentum to emulate the jerk before holding a rope.
            this.swingForce = 3.0f;

            if (this.lastJoystickDirection > 0.0f)
            {
                SoundSystem.PlayRopeLeft();
            }
            else
            {
                SoundSystem.PlayRopeRight();
            }
        }

        // During the initial swing, the push follows lastJoystickDirection. Afterwards it follows
        // the stick's sign, with no push when x is exactly 0. With swingForce 3 and the stick
        // left, the force is (-3, 0), and swingForce then drops by 0.01 on 0.02 s steps.
        var rightOrLeft = isInitialSwing ? lastJoystickDirection : joystickInput.x == 0.0f ? 0.0f : Mathf.Sign(joystickInput.x);
        this.parentRopeLinkRigidbody.AddForce(Vector2.right * rightOrLeft * this.swingForce);
        this.swingForce = Mathf.MoveTowards(this.swingForce, 0.0f, Time.fixedDeltaTime * 0.5f);
    }

    //////////////////////////////////////////////////////////////////////////
    // BOX
    //////////////////////////////////////////////////////////////////////////

    private void HandleInteractionWithBox() {
        // Connects the spring joint when holding starts and disconnects it when holding stops. The
        // box's mass is swapped for MassWhileDragging on connect and restored from originalBoxMass
        // on release.
        if(this.isHoldingBox && !this.boxJoint.enabled) {
            Trace.Log(TracingOptions.Character, "Holding Box!");

            var draggableBehaviour = this.hipSensor.Info.Value.transform.GetComponent<DraggableBehaviour>();

            if(draggableBehaviour == null) {
                Trace.LogError(TracingOptions.Character, "Found box without draggable behaviour.");
            }

            this.boxJoint.connectedAnchor = draggableBehaviour.AnchorPoint;
            this.boxJoint.distance = draggableBehaviour.SpringLength;
            this.boxJoint.connectedBody = this.hipSensor.Info.Value.rigidbody;
            this.originalBoxMass = this.boxJoint.connectedBody.mass;
            this.boxJoint.connectedBody.mass = draggableBehaviour.MassWhileDragging;
            this.boxJoint.enabled = true;
        } else if(!this.isHoldingBox && this.boxJoint.enabled) {
            Trace.Log(TracingOptions.Character, "Letting go of the box!");

            this.boxJoint.enabled = false;
            this.boxJoint.connectedBody.mass = this.originalBoxMass;
            this.boxJoint.connectedBody = null;
        }
    }

    /// <summary>
    /// Replaces the mass that will be restored when the box is released.
    /// </summary>
    public void OverrideOriginalBoxMass(float m) {
        this.originalBoxMass = m;
    }

    /// <summary>
    /// Used together with isKinematic around rope grabs and ledge approaches; TurnOnColliders
    /// undoes it.
    /// </summary>
    void TurnOffColliders() {
        foreach(var collider in this.allColliders) {
            collider.enabled = false;
        }
    }

    void TurnOnColliders() {
        foreach(var collider in this.allColliders) {
            collider.enabled = true;
        }
    }

    /// <summary>
    /// Movement runs before the jump, so the release brake in HandleMovement cannot zero the jump's
    /// vertical velocity on the same step.
    /// </summary>
    void HandleMovementAndJump()
    {
        this.HandleMovement();
        this.HandleJump();
    }

    /// <summary>
    /// Caps horizontal speed, with the speed zone taking priority over box dragging and box
    /// dragging over walking. On a downhill only the cap applies. Elsewhere, releasing the stick
    /// while grounded stops horizontal motion, and pushing against the current velocity zeroes it.
    /// Force along the surface is then added while the character is under the cap.
    /// </summary>
    void HandleMovement()
    {
        var speed = this.isHoldingBox ? this.MaxWalkingSpeedWhileDraggingBox : this.MaxWalkingSpeed;
        speed = this.isInSpeedZone ? this.maxWalkingSpeedWhileInSpeedZone : speed;

        var velocity = this.myRigidbody.velocity;

        if(Mathf.Abs(velocity.x) > speed)
        {
            velocity.x = Mathf.Sign(velocity.x) * speed;
        }

        if(this.isOnDownhill)
        {
            this.myRigidbody.velocity = velocity;
            return;
        }
        else{
            // Regular flat ground
            if(this.joystickInput.x == 0 && 
                this.joystickHorizontalInputOnPreviousFrame != 0 &&
                this.IsGrounded)
            {
                velocity.x = 0;

                // Upward motion is also cut when there is no vertical input, so releasing the
                // stick on a slope does not send the body up.
                if(this.joystickInput.y == 0 && velocity.y > 0)
                {
                    velocity.y = 0;
                }

                Trace.Log(TracingOptions.Character, "Joystick released. Break.");
            } else if(this.joystickInput.x > 0
                      && velocity.x < 0)
            {
                velocity.x = 0;
            }

            else if(this.joystickInput.x < 0
                    && velocity.x > 0)
            {
                velocity.x = 0;
            }

            this.myRigidbody.velocity = velocity;

            // The test multiplies stick by velocity, not velocity alone. At stick 0.5 and a capped
            // velocity of 4, 0.5 * 4 = 2 < 4, so force is still applied.
            if(this.joystickInput.x != 0 && this.joystickInput.x * velocity.x < speed)
            {
                Vector2 followingTheTerrainAngleDirection = (Vector2) ((this.joystickInput.x > 0.0f ? ClockwiseRotation : CounterclockwiseRotation) * this.terrainNormal);
                
                // Unstable, or Idle while not grounded, pushes straight sideways, because a zero
                // normal would rotate to a zero direction and give no force.
                if(this.CurrentState == PlayerState.Unstable ||
                    (this.CurrentState == PlayerState.Idle && !this.IsGrounded))
                {
                    followingTheTerrainAngleDirection = (this.joystickInput.x > 0.0f ? Vector2.right : -Vector2.right);
                }

                var proportionalForceMagnitude = isHoldingBox ?  MoveForceWhileDraggingBox : MoveForce ;
                
                // A walking direction that rises more than 0.2 in y counts as uphill.
                if(followingTheTerrainAngleDirection.y > 0.2 && !this.isHoldingBox)
                {
                    proportionalForceMagnitude = this.MoveForceWhileUphill;
                }

                var proportionalForce = followingTheTerrainAngleDirection * Mathf.Abs(this.joystickInput.x) * proportionalForceMagnitude;
                    
                this.myRigidbody.AddForce(proportionalForce);
            }

            // No flip while holding a box, so pulling a box keeps the character facing it.
            if(!this.isHoldingBox) {
                this.FlipAvatarIfNecessary();
            }
        }
    }

    /// <summary>
    /// Air control cancels horizontal velocity that opposes the stick, then pushes sideways while
    /// under the cap. The push uses MoveForceWhileJumping, or the weaker rope value after a rope
    /// jump. Facing follows the stick alone.
    /// </summary>
    void HandleMovementDuringJump() {
        // Effectively disable movement based on input when jumping from a downhill.
        if(this.isJumpingFromDownhill) {
            return;
        }

        var speed = this.MaxWalkingSpeed;
        speed = this.isInSpeedZone ? this.maxWalkingSpeedWhileInSpeedZone : speed;

        var velocity = this.myRigidbody.velocity;

        if(this.joystickInput.x > 0
           && velocity.x < 0)
        {
            velocity.x = 0;
        }

        else if(this.joystickInput.x < 0
                && velocity.x > 0)
        {
            velocity.x = 0;
        }

        this.myRigidbody.velocity = velocity;

        // Unlike HandleMovement, this compares the absolute velocity with the cap, whatever the
        // stick strength.
        if(this.joystickInput.x != 0 && Mathf.Abs(velocity.x) < speed)
        {
            var followingTheTerrainAngleDirection = this.isFacingRight ? Vector2.right : -Vector2.right;
            followingTheTerrainAngleDirection = (this.joystickInput.x > 0.0f ? Vector2.right : -Vector2.right);

            var proportionalForceMagnitude = MoveForceWhileJumping;

            if(lastRopeId != 0) {
                proportionalForceMagnitude = MoveForceWhileJumpingFromRope;
            }

            var proportionalForce = followingTheTerrainAngleDirection * Mathf.Abs(this.joystickInput.x) * proportionalForceMagnitude;
                    
            this.myRigidbody.AddForce(proportionalForce);
        }


        if(!this.isHoldingBox) {
            this.FlipAvatarIfNecessaryDuringJump();
        }
    }

    /// <summary>
    /// Acts only on InputReceived. It sets vertical velocity to JumpSpeed and keeps horizontal
    /// velocity, adds the impulse on a downhill, and moves both jumpState and the state machine to
    /// Jumping. JumpSpeed 5 in slow motion with scale 0.72 gives 3.6.
    /// </summary>
    void HandleJump()
    {
        if(this.jumpState == JumpState.InputReceived)
        {
            Trace.Log(TracingOptions.Character, "Adding Jump Force. Downhill = {0}", this.isOnDownhill);

            Vector2 velocity = this.myRigidbody.velocity;

            if(velocity.y < 0.0f) {
                velocity.y = 0.0f;
            }

            velocity.y = this.JumpSpeed;

            if(this.isInSlowMotion) {
                velocity.y *= this.SlowMotionScale;
            }
            
            this.myRigidbody.velocity = velocity;

            if(this.isOnDownhill)
            {
                Trace.Log(TracingOptions.Character, "Downhill Jump!");
                // Mathf.Sign of a zero stick is 1, so a downhill jump with a neutral stick pushes
                // right.
                this.myRigidbody.AddForce(this.DownhillJumpImpulse * Vector2.right * Mathf.Sign(this.joystickInput.x));
            }

            this.jumpState = JumpState.Jumping;

            this.stateMachine.GotoState(PlayerState.Jumping);
        }
    }

    /// <summary>
    /// A jump requested while Falling fires only if the state before falling was a walking or idle
    /// ground state and the foot sensor detects a fallout edge.
    /// </summary>
    public void HandleFalloutJump()
    {
        if(this.jumpState != JumpState.InputReceived) {
            return;
        }

        if(this.previousState == PlayerState.Idle           || 
           this.previousState == PlayerState.IdleToRunning  ||
           this.previousState == PlayerState.LandingToRunning ||
           this.previousState == PlayerState.Running        ||
           this.previousState == PlayerState.RunningToIdle)
        {
            if(this.footSensor.IsDetectingFallout)
            {
                Trace.Log(TracingOptions.Character, "Fallout Jump! Previous state: {0}", this.previousState);
                this.HandleJump();
            }
        }
    }

    /// <summary>
    /// Turns only when the stick and the actual velocity point the same way, so pushing against
    /// momentum does not flip the avatar until the body reverses.
    /// </summary>
    void FlipAvatarIfNecessary()
    {
        if(this.joystickInput.x > 0) {
            
            if(this.myRigidbody.velocity.x > 0 && !this.isFacingRight) {
                this.headSensor.FlipDirection();
                this.hipSensor.FlipDirection();
                this.isFacingRight = true;

                this.FlipAvatar(this.isFacingRight);
                return;
            }
        } 

        if(this.joystickInput.x < 0) {
            if(this.myRigidbody.velocity.x < 0 && this.isFacingRight) {
                this.headSensor.FlipDirection();
                this.hipSensor.FlipDirection();
                this.isFacingRight = false;

                this.FlipAvatar(this.isFacingRight);
            }
        }
    }

    /// <summary>
    /// In the air the stick alone decides the facing, whatever the velocity.
    /// </summary>
    void FlipAvatarIfNecessaryDuringJump()
    {
        if(this.joystickInput.x > 0 && !this.isFacingRight)
        {
            this.headSensor.FlipDirection();
            this.hipSensor.FlipDirection();
            this.isFacingRight = true;
            
            this.FlipAvatar(this.isFacingRight);
        } else if(this.joystickInput.x < 0 && this.isFacingRight)
        {
            this.headSensor.FlipDirection();
            this.hipSensor.FlipDirection();
            this.isFacingRight = false;
            
            this.FlipAvatar(this.isFacingRight);
        }
    }

    /// <summary>
    /// Sets the cap that HandleMovement and HandleMovementDuringJump use while the zone is active.
    /// </summary>
    public void EnterSpeedZone(float maxSpeed)
    {
        this.maxWalkingSpeedWhileInSpeedZone = maxSpeed;
        this.isInSpeedZone = true;
    }

    public void ExitSpeedZone()
    {
        this.isInSpeedZone = false;
    }

    /// <summary>
    /// OnStuntFinished also clears the flat zone.
    /// </summary>
    public void EnterFlatZone() {
        this.isInFlatZone = true;
    }

    public void ExitFlatZone() {
        this.isInFlatZone = false;
    }

    /// <summary>
    /// true hides the Skirt and Hair objects; false shows them.
    /// </summary>
    public void SetGender(bool isBoy)
    {
        if (isBoy)
        {
            this.Skirt.SetActive(false);
            this.Hair.SetActive(false);
        }
        else
        {
            this.Skirt.SetActive(true);
            this.Hair.SetActive(true);
        }
    }

    /// <summary>
    /// Mirrors the animator's transform by setting the sign of its x scale and keeping its size.
    /// Calling it twice with the same value changes nothing.
    /// </summary>
    void FlipAvatar(bool isFacingRightSide)
    {
        var localScale = this.animator.transform.localScale;

        if(isFacingRightSide) {
            localScale.x = Mathf.Abs(localScale.x);
        } else {
            localScale.x = -Mathf.Abs(localScale.x);
        }

        this.animator.transform.localScale = localScale;
    }
}
