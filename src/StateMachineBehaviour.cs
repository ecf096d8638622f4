/*
 * Connects the player's Animator with PlayerState values in both directions. Awake hashes the full
 * path of each known state once. GetCurrentState compares the current base-layer state's hash
 * against those values and, during a transition, merges the current and next states into a single
 * composite value. As a side effect, GetCurrentState refreshes NormalizedTime. GotoState turns a
 * requested PlayerState into an Animator trigger, and states that have no trigger only log a
 * warning. Awake must run before either query, because the hash fields start at -1.
 */
using UnityEngine;

public class StateMachineBehaviour : MonoBehaviour
{
    /// <summary>
    /// Refreshed only by GetCurrentState. During a transition it holds the blend's progress, for
    /// example 0.3 when 30% through, and otherwise the current state's normalized time.
    /// </summary>
    public float NormalizedTime { get; private set; }

    private Animator             animator;

    /// <summary>
    /// Each hash stays at -1 until Awake replaces it with the hash of the matching full state path.
    /// </summary>
    private int                 stateIdle                   = -1;
    private int                 stateHolding                = -1;
    private int                 statePushing                = -1;
    private int                 statePulling                = -1;
    private int                 stateSliding                = -1;
    private int                 stateRunning                = -1;
    private int                 stateJumping                = -1;
    private int                 stateFalling                = -1;
    private int                 stateLanding                = -1;
    private int                 stateHangingOnLedge         = -1;
    private int                 stateHangingOnSharpLedge    = -1;
    private int                 stateHangingOnSlope         = -1;
    private int                 stateHangingOnCorner        = -1;
    private int                 stateClimbingLedge          = -1;
    private int                 stateClimbingSmallLedge     = -1;
    private int                 stateClimbingSharpLedge     = -1;
    private int                 stateClimbingSmallSharpLedge = -1;
    private int                 stateClimbingSlope          = -1;
    private int                 stateClimbingCorner         = -1;
    private int                 stateClimbingSmallCorner    = -1;
    private int                 stateIdleOnTopOfLedge       = -1;
    private int                 stateHangingOnRope          = -1;
    private int                 stateSwingingOnRope         = -1;
    private int                 stateClimbingRopeUp         = -1;
    private int                 stateClimbingRopeDown       = -1;
    private int                 stateIdleOnRope             = -1;
    private int                 statePoisoned               = -1;
    private int                 stateRidingBike             = -1;
    private int                 stateRidingUmbrella         = -1;
    private int                 stateApproachingHangingOnLedge = -1;
    private int                 stateApproachingHangingOnSharpLedge = -1;
    private int                 stateApproachingHangingOnSlope = -1;
    private int                 stateApproachingHangingOnCorner = -1;
    private int                 stateApproachingSmallLedge  = -1;
    private int                 stateApproachingSmallSharpLedge = -1;
    private int                 stateApproachingSmallCorner = -1;
    private int                 stateUnstable               = -1;

    /****************************************************************************************************
     * Protected methods
     ****************************************************************************************************/
    void Awake()
    {
        // The Animator must be on the same GameObject as this component.
        animator                    = GetComponent<Animator>();

        // The strings are full "Layer.State" paths, compared later with
        // AnimatorStateInfo.nameHash. If a state or layer is renamed in the controller without
        // changing the string here, the lookup falls through to InTransition and logs.
        stateIdle                   = Animator.StringToHash("Base Layer.Idle");
        stateHolding                = Animator.StringToHash("Base Layer.Holding");
        statePushing                = Animator.StringToHash("Base Layer.Pushing");
        statePulling                = Animator.StringToHash("Base Layer.Pulling");
        stateSliding                = Animator.StringToHash("Base Layer.Sliding");
        stateRunning                = Animator.StringToHash("Base Layer.Running");
        stateJumping                = Animator.StringToHash("Base Layer.Jumping");
        stateFalling                = Animator.StringToHash("Base Layer.Falling");
        stateLanding                = Animator.StringToHash("Base Layer.Landing");
        stateHangingOnLedge         = Animator.StringToHash("Base Layer.HangingOnLedge");
        stateHangingOnSharpLedge    = Animator.StringToHash("Base Layer.HangingOnSharpLedge");
        stateHangingOnSlope         = Animator.StringToHash("Base Layer.HangingOnSlope");
        stateHangingOnCorner        = Animator.StringToHash("Base Layer.HangingOnCorner");
        stateClimbingLedge          = Animator.StringToHash("Base Layer.ClimbingLedge");
        stateClimbingSmallLedge     = Animator.StringToHash("Base Layer.ClimbingSmallLedge");
        stateClimbingSharpLedge     = Animator.StringToHash("Base Layer.ClimbingSharpLedge");
        stateClimbingSmallSharpLedge = Animator.StringToHash("Base Layer.ClimbingSmallSharpLedge");
        stateClimbingSlope          = Animator.StringToHash("Base Layer.ClimbingSlope");
        stateClimbingCorner         = Animator.StringToHash("Base Layer.ClimbingCorner");
        stateClimbingSmallCorner    = Animator.StringToHash("Base Layer.ClimbingSmallCorner");
        stateIdleOnTopOfLedge       = Animator.StringToHash("Base Layer.IdleOnTopOfLedge");
        stateHangingOnRope          = Animator.StringToHash("Base Layer.HangingOnRope");
        // ConvertStateInfoToPlayerState reports SwingingOnRope as HangingOnRope.
        stateSwingingOnRope         = Animator.StringToHash("Base Layer.SwingingOnRope");
        stateClimbingRopeUp         = Animator.StringToHash("Base Layer.ClimbingRopeUp");
        stateClimbingRopeDown       = Animator.StringToHash("Base Layer.ClimbingRopeDown");
        stateIdleOnRope             = Animator.StringToHash("Base Layer.IdleOnRope");
        statePoisoned               = Animator.StringToHash("Base Layer.Poisoned");
        stateRidingBike             = Animator.StringToHash("Base Layer.RidingBike");
        stateRidingUmbrella         = Animator.StringToHash("Base Layer.RidingUmbrella");
        // All seven ApproachingLedge hashes collapse into the single value ReachedLedge.
        stateApproachingHangingOnLedge = Animator.StringToHash("ApproachingLedge.HangingOnLedge");
        stateApproachingHangingOnSharpLedge = Animator.StringToHash("ApproachingLedge.HangingOnSharpLedge");
        stateApproachingHangingOnSlope = Animator.StringToHash("ApproachingLedge.HangingOnSlope");
        stateApproachingHangingOnCorner = Animator.StringToHash("ApproachingLedge.HangingOnCorner");
        stateApproachingSmallLedge  = Animator.StringToHash("ApproachingLedge.StartClimbingSmallLedge");
        stateApproachingSmallSharpLedge = Animator.StringToHash("ApproachingLedge.StartClimbingSmallSharpLedge");
        stateApproachingSmallCorner = Animator.StringToHash("ApproachingLedge.StartClimbingSmallCorner");
        stateUnstable               = Animator.StringToHash("Base Layer.Unstable");
    }

    /****************************************************************************************************
     * Public methods
     ****************************************************************************************************/
    public PlayerState GetCurrentState()
    {
        // Only layer 0 is read, so states in other layers never affect the result.
        AnimatorStateInfo   animatorStateInfo   = animator.GetCurrentAnimatorStateInfo(0);
        PlayerState         playerState         = ConvertStateInfoToPlayerState(animatorStateInfo);
        // When a transition is running, this value is overwritten just below with the transition's
        // progress.
        NormalizedTime                          = animatorStateInfo.normalizedTime;

        // During a blend, the current state alone can be misleading, so the next state is also
        // converted and the pair is mapped to a composite or dominant value.
        if (animator.IsInTransition(0) == true)
        {
            NormalizedTime                      = animator.GetAnimatorTransitionInfo(0).normalizedTime;
            // The next state goes through the same hash table. A hang-to-swing blend therefore
            // reads as HangingOnRope to HangingOnRope and matches that rule below.
            PlayerState         nextPlayerState = ConvertStateInfoToPlayerState(animator.GetNextAnimatorStateInfo(0));

            // The first matching rule wins, so order matters. Landing to Running is caught before
            // the general "next is Landing" rule. Any blend into Jumping or Falling reports that
            // target. Any blend into Landing, for example from Jumping, reports
            // InTransitionFallingToLanding. Rope climbs report the climb while starting and while
            // settling into IdleOnRope. Entering ReachedLedge from another state reports
            // ApproachingLedge. Pairs no rule lists report InTransition.
            if (playerState == PlayerState.Idle &&
                nextPlayerState == PlayerState.Running)             playerState = PlayerState.IdleToRunning;
            else if (playerState == PlayerState.Landing && 
                nextPlayerState == PlayerState.Running)             playerState = PlayerState.LandingToRunning;
            else if (playerState == PlayerState.Running &&
                nextPlayerState == PlayerState.Idle)                playerState = PlayerState.RunningToIdle;
            else if (playerState == PlayerState.IdleOnTopOfLedge &&
                nextPlayerState == PlayerState.Idle)                playerState = PlayerState.IdleOnTopOfLedge;
            else if (nextPlayerState == PlayerState.Jumping)        playerState = PlayerState.Jumping;
            else if (nextPlayerState == PlayerState.Falling)        playerState = PlayerState.Falling;
            else if (nextPlayerState == PlayerState.Landing)        playerState = PlayerState.InTransitionFallingToLanding;
            else if (playerState == PlayerState.Landing &&
                nextPlayerState == PlayerState.Idle)                playerState = PlayerState.Idle;
            else if (playerState == PlayerState.Holding &&
                nextPlayerState == PlayerState.Pushing)             playerState = PlayerState.HoldingToPushing;
            else if (playerState == PlayerState.Holding &&
                nextPlayerState == PlayerState.Pulling)             playerState = PlayerState.HoldingToPulling;
            else if (nextPlayerState == PlayerState.IdleOnTopOfLedge) playerState = PlayerState.InTransitionToIdleOnTopOfLedge;
            else if (playerState == PlayerState.HangingOnRope && nextPlayerState == PlayerState.ClimbingRopeUp ||
                playerState == PlayerState.ClimbingRopeUp && nextPlayerState == PlayerState.IdleOnRope) playerState = PlayerState.ClimbingRopeUp;
            else if (playerState == PlayerState.HangingOnRope && nextPlayerState == PlayerState.ClimbingRopeDown ||
                playerState == PlayerState.ClimbingRopeDown && nextPlayerState == PlayerState.IdleOnRope) playerState = PlayerState.ClimbingRopeDown;
            else if (playerState == PlayerState.HangingOnRope && nextPlayerState == PlayerState.HangingOnRope) playerState = PlayerState.HangingOnRope;
            else if (playerState != PlayerState.ReachedLedge && nextPlayerState == PlayerState.ReachedLedge) playerState = PlayerState.ApproachingLedge;
            else playerState = PlayerState.InTransition;

        }

        // Outside a transition, this is simply the converted current state.
        return playerState;
    }
    
    /// <summary>
    /// Only the listed states have triggers. Any other request, for example Running or Falling,
    /// sets no trigger and only logs a warning.
    /// </summary>
    public void GotoState(PlayerState nextState)
    {
        switch (nextState)
        {
            // A set trigger stays on in the Animator until a transition consumes it.
            case PlayerState.Idle:                  animator.SetTrigger("TriggerIdle");                 break;
            case PlayerState.Jumping:               animator.SetTrigger("TriggerJumping");              break;
            case PlayerState.HangingOnLedge:        animator.SetTrigger("TriggerHangingOnLedge");       break;
            case PlayerState.HangingOnSharpLedge:   animator.SetTrigger("TriggerHangingOnSharpLedge");  break;
            case PlayerState.HangingOnSlope:        animator.SetTrigger("TriggerHangingOnSlope");       break;
            case PlayerState.HangingOnCorner:       animator.SetTrigger("TriggerHangingOnCorner");      break;
            case PlayerState.ClimbingLedge:         animator.SetTrigger("TriggerClimbingLedge");        break;
            case PlayerState.ClimbingSmallLedge:    animator.SetTrigger("TriggerClimbingSmallLedge");   break;
            case PlayerState.ClimbingSharpLedge:    animator.SetTrigger("TriggerClimbingSharpLedge");   break;
            case PlayerState.ClimbingSmallSharpLedge: animator.SetTrigger("TriggerClimbingSmallSharpLedge"); break;
            case PlayerState.ClimbingSlope:         animator.SetTrigger("TriggerClimbingSlope");        break;
            case PlayerState.ClimbingCorner:        animator.SetTrigger("TriggerClimbingCorner");       break;
            case PlayerState.ClimbingSmallCorner:   animator.SetTrigger("TriggerClimbingSmallCorner");  break;
            case PlayerState.HangingOnRope:         animator.SetTrigger("TriggerHangingOnRope");        break;
            case PlayerState.ClimbingRopeUp:        animator.SetTrigger("TriggerClimbingRopeUp");       break;
            case PlayerState.ClimbingRopeDown:      animator.SetTrigger("TriggerClimbingRopeDown");     break;
            case PlayerState.Poisoned:              animator.SetTrigger("TriggerPoisoned");             break;
            case PlayerState.RidingBike:            animator.SetTrigger("TriggerRidingBike");           break;
            case PlayerState.RidingUmbrella:        animator.SetTrigger("TriggerRidingUmbrella");       break;
            case PlayerState.Unstable:              animator.SetTrigger("TriggerUnstable");             break;
            default:                                Trace.LogWarning(TracingOptions.StateMachine, "Invalid State to transition to! {0}", nextState); break;
        }
    }

    /****************************************************************************************************
     * Private methods
     ****************************************************************************************************/
    private PlayerState ConvertStateInfoToPlayerState(AnimatorStateInfo animatorStateInfo)
    {
        // Stays InTransition when the hash matches no known state.
        PlayerState         playerState             = PlayerState.InTransition;
        int                 stateHash               = animatorStateInfo.nameHash;

        // A chain compared in order. Every known hash maps to its PlayerState. Several hashes
        // share a value: both rope hangs, and all approaching-ledge states. An unknown hash logs,
        // together with the layer-0 transition flag.
        if (stateHash == stateIdle)                 playerState = PlayerState.Idle;
        else if (stateHash == stateHolding)         playerState = PlayerState.Holding;
        else if (stateHash == statePushing)         playerState = PlayerState.Pushing;
        else if (stateHash == statePulling)         playerState = PlayerState.Pulling;
        else if (stateHash == stateSliding)         playerState = PlayerState.Sliding;
        else if (stateHash == stateRunning)         playerState = PlayerState.Running;
        else if (stateHash == stateJumping)         playerState = PlayerState.Jumping;
        else if (stateHash == stateFalling)         playerState = PlayerState.Falling;
        else if (stateHash == stateLanding)         playerState = PlayerState.Landing;
        else if (stateHash == stateHangingOnLedge)  playerState = PlayerState.HangingOnLedge;
        else if (stateHash == stateHangingOnSharpLedge) playerState = PlayerState.HangingOnSharpLedge;
        else if (stateHash == stateHangingOnSlope)  playerState = PlayerState.HangingOnSlope;
        else if (stateHash == stateHangingOnCorner) playerState = PlayerState.HangingOnCorner;
        else if (stateHash == stateClimbingLedge)   playerState = PlayerState.ClimbingLedge;
        else if (stateHash == stateClimbingSmallLedge) playerState = PlayerState.ClimbingSmallLedge;
        else if (stateHash == stateClimbingSharpLedge) playerState = PlayerState.ClimbingSharpLedge;
        else if (stateHash == stateClimbingSmallSharpLedge) playerState = PlayerState.ClimbingSmallSharpLedge;
        else if (stateHash == stateClimbingSlope)   playerState = PlayerState.ClimbingSlope;
        else if (stateHash == stateClimbingCorner)  playerState = PlayerState.ClimbingCorner;
        else if (stateHash == stateClimbingSmallCorner) playerState = PlayerState.ClimbingSmallCorner;
        else if (stateHash == stateIdleOnTopOfLedge)playerState = PlayerState.IdleOnTopOfLedge;
        else if (stateHash == stateHangingOnRope ||
            stateHash == stateSwingingOnRope)       playerState = PlayerState.HangingOnRope;
        else if (stateHash == stateClimbingRopeUp)  playerState = PlayerState.ClimbingRopeUp;
        else if (stateHash == stateClimbingRopeDown)playerState = PlayerState.ClimbingRopeDown;
        else if (stateHash == stateIdleOnRope)      playerState = PlayerState.IdleOnRope;
        else if (stateHash == statePoisoned)        playerState = PlayerState.Poisoned;
        else if (stateHash == stateRidingBike)      playerState = PlayerState.RidingBike;
        else if (stateHash == stateRidingUmbrella)  playerState = PlayerState.RidingUmbrella;
        else if (
            stateHash == stateApproachingHangingOnLedge ||
            stateHash == stateApproachingHangingOnSharpLedge ||
            stateHash == stateApproachingHangingOnSlope ||
            stateHash == stateApproachingHangingOnCorner ||
            stateHash == stateApproachingSmallLedge ||
            stateHash == stateApproachingSmallSharpLedge ||
            stateHash == stateApproachingSmallCorner) playerState = PlayerState.ReachedLedge;
        else if (stateHash == stateUnstable)                playerState = PlayerState.Unstable;
        else Trace.Log(TracingOptions.StateMachine, "Invalid State: {0} IsInTransition: {1}", stateHash, animator.IsInTransition(0));

        return playerState;
    }
}
