/*
 * Counts how many times the player enters this trigger and plays the target animation once the
 * count reaches zero. After waiting twice the clip length, it unlocks the taxi achievement and
 * stops the animation.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the taxi driver animation when the player jumps over it too many times.
/// </summary>
public class TaxiDriverBehaviour : MonoBehaviour
{
    public Animation TargetAnimation;

    public int NumberOfJumps = 6;

    void OnTriggerEnter2D(Collider2D objectInRange)
    {
        if (objectInRange.gameObject.CompareTag("Player"))
        {
            this.NumberOfJumps -= 1;
            if (this.NumberOfJumps == 0)
            {
                this.TargetAnimation.Play();
                // Disabling the trigger stops further entries from pushing the counter below zero.
                this.collider2D.enabled = false;

                StartCoroutine(this.AutoStopAnimation());
            }
        }
    }

    IEnumerator AutoStopAnimation()
    {
        yield return new WaitForSeconds(this.TargetAnimation.clip.length * 2);

        Steamworks.Instance.UnlockAchievement(Achievement.Taxi);

        this.TargetAnimation.Stop();
    }
}
