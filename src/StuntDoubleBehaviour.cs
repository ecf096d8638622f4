/*
 * Plays ledge-climbing and riding animations on a separate avatar and reports where the avatar
 * ended up. PerformStunt activates the avatar, sets its facing, moves it to the start position and
 * parents it to the ledge. InitializeStunt then chooses the opening Animator state and the
 * follow-up state. For climbs, it raycasts below an offset target point to measure the angle and
 * height of the surface it lands on. Each frame, Update polls StateMachineBehaviour: climbing
 * states get a vertical correction, reaching the top ends the stunt, and a pending follow-up is
 * triggered otherwise. FinishStunt passes the position, the parent's velocity and the angle to the
 * callback, then detaches and hides the avatar.
 */
using UnityEngine;

public class StuntDoubleBehaviour : MonoBehaviour
{
    /****************************************************************************************************
     * Public Data
     ****************************************************************************************************/
    public delegate void OnStuntFinishedCallback(Vector3 finalPosition, Vector2 parentVelocity, float destinationTerrainAngle);

    /// <summary>
    /// The layers that the landing-surface raycast in InitializeStunt can hit.
    /// </summary>
    public LayerMask EdgeDetectionLayerMask;

    /****************************************************************************************************
     * Private data
     ****************************************************************************************************/
    private static readonly Vector2 LedgeTallOffset         = new Vector2( 0.2992f, 1.023f );
    /// <summary>
    /// GetTargetPoint adds each pair to the avatar's position, using y as given and mirroring x by
    /// facing. Tall offsets go with the hanging starts, and Short offsets go with the small climbs.
    /// </summary>
    private static readonly Vector2 LedgeShortOffset        = new Vector2( 0.259f, 0.39932f );
    private static readonly Vector2 SharpLedgeTallOffset    = new Vector2( 0.1887f, 0.9438f );
    private static readonly Vector2 SharpLedgeShortOffset   = new Vector2( 0.25901f, 0.32707f );
    private static readonly Vector2 SlopeLedgeTallOffset    = new Vector2( 0.34163f, 1.1415713f );
    private static readonly Vector2 CornerLedgeTallOffset   = new Vector2( 0.5217f, 1.1193f );
    private static readonly Vector2 CornerLedgeShortOffset  = new Vector2( 0.3427f, 0.3921f );
    /// <summary>
    /// The ray starts 0.25 above the target point and is cast 0.5 down, so it searches from 0.25
    /// above to 0.25 below the target.
    /// </summary>
    private static readonly Vector2 RayOriginOffset         = new Vector2( 0f, 0.25f );

    private Transform           myTransform;

    private Animator            animator;
    private StateMachineBehaviour  stateMachine;

    /// <summary>
    /// The state that ProceedWithStunt or EndStunt triggers next.
    /// </summary>
    private PlayerState         stunt;

    private OnStuntFinishedCallback onStuntFinished;

    /// <summary>
    /// Set for the hanging starts, so the follow-up climb fires on a later Update.
    /// </summary>
    private bool                canProceedWithStunt = false;
    /// <summary>
    /// The height of the hit point minus the target's height, spread over the climb's normalized
    /// time.
    /// </summary>
    private float               rootMotionCorrection;

    private bool                isFacingRight;

    /// <summary>
    /// Reset to 0 by InitializeStunt, together with the correction, whenever a target point is
    /// used.
    /// </summary>
    private float               previousNormalizedTime;

    private float               destinationTerrainAngle;

    // gender specific references
    public GameObject           Skirt;
    public GameObject           Hair;

    /****************************************************************************************************
     * Protected methods
     ****************************************************************************************************/
    void Awake()
    {
        myTransform     = transform;

        animator        = GetComponent<Animator>();
        stateMachine    = GetComponent<StateMachineBehaviour>();
    }

    void Update()
    {
        // This call also refreshes stateMachine.NormalizedTime.
        PlayerState     currentState    = stateMachine.GetCurrentState();
        if (currentState == PlayerState.IdleOnTopOfLedge)
        {
            FinishStunt();
        }
        else if (currentState == PlayerState.InTransitionToIdleOnTopOfLedge)
        {
            // During the blend into IdleOnTopOfLedge, the stunt ends early only on nearly flat
            // ground. An angle of 10 finishes here, while an angle of 20 waits for
            // IdleOnTopOfLedge.
            if (Mathf.Abs(destinationTerrainAngle) < 15f)
            {
                Trace.Log(TracingOptions.StuntDouble, "Early stunt end");

                FinishStunt();
            }
        }
        else if (currentState == PlayerState.ClimbingLedge ||
                currentState == PlayerState.ClimbingCorner ||
                currentState == PlayerState.ClimbingSlope ||
                currentState == PlayerState.ClimbingSmallCorner ||
                currentState == PlayerState.ClimbingSharpLedge ||
                currentState == PlayerState.ClimbingSmallSharpLedge ||
                currentState == PlayerState.ClimbingSmallLedge)
        {
            AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
            // Example: with a correction of 0.1 and normalized time going from 0.50 to 0.75 in one
            // frame, deltaY is 0.025. Over a full pass from 0 to 1, the position rises by the
            // whole 0.1.
            float deltaY = (stateInfo.normalizedTime - previousNormalizedTime) * rootMotionCorrection;
            previousNormalizedTime = stateInfo.normalizedTime;
            myTransform.position += new Vector3(0.0f, deltaY, 0.0f);
        }
        else if (canProceedWithStunt == true)
        {
            // Fires on the first frame that matches none of the states above.
            ProceedWithStunt();
        }
    }

    private void FinishStunt()
    {
        // Stays zero when no Rigidbody2D is found up the hierarchy.
        Vector2 parentVelocity = Vector2.zero;

        Transform parentAvatar = myTransform.parent;
        if (parentAvatar != null)
        {
            // The search starts at the parent of the ledge set by PerformStunt, skips a transform
            // named "Armature", and reads the Rigidbody2D there.
            parentAvatar = parentAvatar.parent;
            if (parentAvatar != null)
            {
                if (parentAvatar.name == "Armature")
                {
                    parentAvatar = parentAvatar.parent;
                }

                Rigidbody2D parentRigidbody = parentAvatar.rigidbody2D;
                if (parentRigidbody != null)
                {
                    parentVelocity = parentRigidbody.velocity;
                }
            }
        }

        // Called before detaching and deactivating. onStuntFinished is the delegate that
        // PerformStunt stored.
        onStuntFinished(myTransform.position, parentVelocity, destinationTerrainAngle);

        // Turning root motion off again lets the next PerformStunt start without it until
        // ProceedWithStunt enables it.
        myTransform.parent = null;
        animator.applyRootMotion = false;

        gameObject.SetActive(false);
    }

    /****************************************************************************************************
     * Public methods
     ****************************************************************************************************/
    public void PerformStunt(PlayerState targetState, bool isFacingRight, Transform ledge, Vector3 animationStartPosition, OnStuntFinishedCallback onStuntFinished)
    {
        this.isFacingRight = isFacingRight;
        Debug.DrawLine(animationStartPosition, animationStartPosition + Vector3.right, Color.magenta, 7.0f);

        // Rotation is reset, so the avatar starts upright whatever it was last left at.
        myTransform.rotation = Quaternion.identity;
        gameObject.SetActive(true);

        this.onStuntFinished = onStuntFinished;
 
        // Must come after isFacingRight is assigned, because it reads that field.
        AdjustAvatarDirection();

        myTransform.position = animationStartPosition;
        ledge.gameObject.SetActive(true);
        // As a child of the ledge, the avatar moves with the ledge during the stunt.
        myTransform.parent = ledge;

        // Runs after positioning, because GetTargetPoint reads myTransform.position.
        InitializeStunt(targetState);
    }

    public void ProceedWithStunt()
    {
        Trace.Log(TracingOptions.StuntDouble, "ProceedWithStunt()");

        canProceedWithStunt = false;
        // With root motion on, the climb animation itself moves the transform.
        animator.applyRootMotion = true;
        stateMachine.GotoState(stunt);
    }

    public void EndStunt()
    {
        Trace.Log(TracingOptions.StuntDouble, "EndStunt()");
        
        canProceedWithStunt = false;
        // Unlike ProceedWithStunt, this leaves root motion as it is. For riding stunts, the stored
        // stunt is Idle.
        stateMachine.GotoState(stunt);
    }

    /****************************************************************************************************
     * Private methods
     ****************************************************************************************************/
    private void InitializeStunt(PlayerState initialState)
    {
        Vector2     targetPoint         = Vector2.zero;

        switch (initialState)
        {
            // Hanging starts enter the hang now and leave the climb pending for Update.
            case PlayerState.HangingOnLedge:
                stunt                   = PlayerState.ClimbingLedge;
                canProceedWithStunt     = true;
                stateMachine.GotoState(initialState);
                targetPoint             = GetTargetPoint(LedgeTallOffset);
            break;
            case PlayerState.HangingOnSharpLedge:
                stunt                   = PlayerState.ClimbingSharpLedge;
                canProceedWithStunt     = true;
                stateMachine.GotoState(initialState);
                targetPoint             = GetTargetPoint(SharpLedgeTallOffset);
            break;
            case PlayerState.HangingOnSlope:
                stunt                   = PlayerState.ClimbingSlope;
                canProceedWithStunt     = true;
                stateMachine.GotoState(initialState);
                targetPoint             = GetTargetPoint(SlopeLedgeTallOffset);
            break;
            case PlayerState.HangingOnCorner:
                stunt                   = PlayerState.ClimbingCorner;
                canProceedWithStunt     = true;
                stateMachine.GotoState(initialState);
                targetPoint             = GetTargetPoint(CornerLedgeTallOffset);
            break;
            // Small climbs start at once, with root motion.
            case PlayerState.ClimbingSmallLedge:
                stunt                   = initialState;
                ProceedWithStunt();
                targetPoint             = GetTargetPoint(LedgeShortOffset);
            break;
            case PlayerState.ClimbingSmallSharpLedge:
                stunt                   = initialState;
                ProceedWithStunt();
                targetPoint             = GetTargetPoint(SharpLedgeShortOffset);
            break;
            case PlayerState.ClimbingSmallCorner:
                stunt                   = initialState;
                ProceedWithStunt();
                targetPoint             = GetTargetPoint(CornerLedgeShortOffset);
            break;
            // Riding stunts have no target point, so the terrain angle stays 0. The switch to Idle
            // waits for EndStunt.
            case PlayerState.RidingBike:
                stunt                   = PlayerState.Idle;
                stateMachine.GotoState(initialState);
                canProceedWithStunt     = false;
            break;
            case PlayerState.RidingUmbrella:
                stunt                   = PlayerState.Idle;
                stateMachine.GotoState(initialState);
                canProceedWithStunt     = false;
            break;
        }

        destinationTerrainAngle = 0.0f;
        // The target stays zero for the riding states and for any state the switch does not list.
        if (targetPoint != Vector2.zero)
        {
            Vector2 rayOrigin = targetPoint + RayOriginOffset;
            RaycastHit2D hitInfo = Physics2D.Raycast(rayOrigin, -Vector2.up, 0.5f, EdgeDetectionLayerMask);
            // Example: a surface normal of (0.5, 0.866) gives 30°. Its sign is +1, and facing
            // right negates it, so the angle is -30. A flat normal of (0, 1) gives 0.
            destinationTerrainAngle = (Vector3.Angle(Vector3.up, hitInfo.normal) % 360.0f) * Mathf.Sign(hitInfo.normal.x) * (isFacingRight == true ? -1 : 1);
            Debug.DrawLine(rayOrigin, hitInfo.point, Color.blue, 7.0f);

            rootMotionCorrection = 0.0f;
            previousNormalizedTime = 0.0f;
            // Without a hit, the correction stays 0, so climbing adds no vertical offset.
            if (hitInfo.collider != null)
            {
                rootMotionCorrection = hitInfo.point.y - targetPoint.y;
                Debug.DrawLine(targetPoint, hitInfo.point, Color.red, 7.0f);
            }
        }

        // Sent on every call, including 0 for riding.
        animator.SetFloat("Terrain Angle", destinationTerrainAngle);
    }

    /// <summary>
    /// Example: position (5, 2) facing left with LedgeTallOffset gives (4.7008, 3.023).
    /// </summary>
    private Vector2 GetTargetPoint(Vector2 offset)
    {
        Vector2 targetPoint = myTransform.position;
        targetPoint.y       += offset.y;
        if (isFacingRight == true)
        {
            targetPoint.x   += offset.x;
        }
        else
        {
            targetPoint.x   -= offset.x;
        }

        return targetPoint;
    }

    /// <summary>
    /// Sets the sign of the x scale on the Animator's transform from the facing and keeps its
    /// magnitude.
    /// </summary>
    private void AdjustAvatarDirection()
    {
        Vector3 scale = animator.transform.localScale;

        if (isFacingRight == true)
        {
            scale.x = Mathf.Abs(scale.x);
        }
        else
        {
            scale.x = -Mathf.Abs(scale.x);
        }

        animator.transform.localScale = scale;
    }

    public void SetGender(bool isBoy)
    {
        // A boy hides the skirt and hair objects, and any other value shows both.
        if (isBoy == true)
        {
            Skirt.SetActive(false);
            Hair.SetActive(false);
        }
        else
        {
            Skirt.SetActive(true);
            Hair.SetActive(true);
        }
    }
}
