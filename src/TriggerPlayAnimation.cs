/*
 * Plays an animation when the player enters, then disables the trigger. If AutoStop is set, it
 * stops the animation after twice the default clip's length.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays an animation clip when the player comes too close.
///
/// The clip can be automatically stopped if needed.
/// </summary>
public class TriggerPlayAnimation : MonoBehaviour
{
    public Animation TargetAnimation;

    public string Clip;

    public bool AutoStop;

    void OnTriggerEnter2D(Collider2D objectInRange)
    {
        if (objectInRange.gameObject.CompareTag("Player"))
        {
            if (string.IsNullOrEmpty(this.Clip))
            {
                // An empty Clip plays the default clip, keeping its current wrap mode.
                this.TargetAnimation.Play();
            }
            else
            {
                this.TargetAnimation.wrapMode = WrapMode.Once;
                // The named clip plays once and waits until the other playing clips finish.
                this.TargetAnimation.PlayQueued(this.Clip, QueueMode.CompleteOthers);
            }

            collider2D.enabled = false;

            if (this.AutoStop)
            {
                StartCoroutine(this.AutoStopAnimation());
            }
        }
    }

    IEnumerator AutoStopAnimation()
    {
        // The wait uses the length of the default clip, not the named Clip, even when a named clip
        // was queued.
        yield return new WaitForSeconds(this.TargetAnimation.clip.length * 2);

        this.TargetAnimation.Stop();
    }
}
