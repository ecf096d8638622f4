/*
 * Plays the SoundEffect audio source when an object tagged TargetTag collides with this one. With
 * PlayOnce set, only the first such collision plays it.
 */
using UnityEngine;

public class PlaySoundOnImpact : MonoBehaviour
{
    public AudioSource SoundEffect;

    public bool PlayOnce = true;
    public string TargetTag = "Player";

    private bool alreadyPlayed;

    private void OnCollisionEnter2D(Collision2D objectInRange) {
        if (objectInRange.gameObject.CompareTag(TargetTag)) {
            if (PlayOnce) {
                if (alreadyPlayed) {
                    return;
                }
                alreadyPlayed = true;
            }

            SoundEffect.Play();
        }
    }
}
