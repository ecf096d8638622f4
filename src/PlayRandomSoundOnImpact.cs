/*
 * Plays a random entry of SoundEffects on each collision that passes its filters. Slopes are
 * always ignored. The player, impacts while Source is still playing, and every impact after the
 * first are ignored when IgnorePlayer, WaitUntilTrackFinishes and PlayOnce are set.
 */
using UnityEngine;

public class PlayRandomSoundOnImpact : MonoBehaviour
{
    public AudioSource Source;
    public SoundEffect[] SoundEffects;

    public bool WaitUntilTrackFinishes;
    public bool IgnorePlayer;
    public bool PlayOnce = true;

    private bool alreadyPlayed;

    private void OnCollisionEnter2D(Collision2D objectInRange) {
        GameObject collidedObject = objectInRange.gameObject;

        if (collidedObject.CompareTag("Slope"))
            return;

        if (IgnorePlayer && 
            collidedObject.CompareTag("Player")) {
            return;
        }

        if (WaitUntilTrackFinishes && Source.isPlaying) {
            return;
        }

        if (PlayOnce) {
            if (alreadyPlayed) {
                return;
            }
            // The flag is set only after the earlier filters pass, so ignored collisions don't use
            // up the single play.
            alreadyPlayed = true;
        }

        LevelManager.Instance.SoundSystem.PlayFromCustomSource(Source, SoundEffects[Random.Range(0, SoundEffects.Length)]);
    }
}
