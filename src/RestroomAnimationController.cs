/*
 * Handles animation-event callbacks for the restroom scene, playing the climb, wall-hit and
 * ground-hit sounds on Source. When the boy finishes climbing, the default clip's speed is set to
 * 0 to freeze it in place. A coroutine restores speed 1 after two seconds.
 */
using System.Collections;
using UnityEngine;

public class RestroomAnimationController : MonoBehaviour
{
    public AudioSource Source;
    public SoundEffect ClimbSound;
    public SoundEffect WallHitSound;
    public SoundEffect GroundHitSound;

    private Animation myAnimation;

    void Start() {
        myAnimation = animation;
    }

    private void OnBoyClimbsWall() {
        LevelManager.Instance.SoundSystem.PlayFromCustomSource(Source, ClimbSound);
    }

	private void OnBoyClimbedWall() {
        // Setting speed to 0 pauses the clip at its current time instead of stopping it, so
        // setting it back to 1 resumes from the same point.
        myAnimation[myAnimation.clip.name].speed = 0f;
		StartCoroutine(ResumeAnimation());
	}

    private void OnGirlHitsWall() {
        // The main camera must carry a ShakeBehaviour, since this shakes it directly.
        Camera.main.GetComponent<ShakeBehaviour>().Shake(.2f);
        LevelManager.Instance.SoundSystem.PlayFromCustomSource(Source, WallHitSound);
    }

    private void OnBoyHitsGround() {
        LevelManager.Instance.SoundSystem.PlayFromCustomSource(Source, GroundHitSound);
    }

	private IEnumerator ResumeAnimation() {
		yield return new WaitForSeconds(2);
        myAnimation[myAnimation.clip.name].speed = 1f;
	}
}
