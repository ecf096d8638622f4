/*
 * Relays an animation event to the single subscribed delegate, and does nothing when none is set.
 */
using UnityEngine;

public class AnimationCallbackBehaviour : MonoBehaviour
{
    public delegate void OnAnimationEventCallback();
    public OnAnimationEventCallback OnAnimationEvent;

    private void OnAnimationEventFrameReached()
    {
        if (OnAnimationEvent != null)
        {
            OnAnimationEvent();
        }
    }
}
