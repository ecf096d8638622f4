/*
 * Runs the falling-sign cutscene once the player enters the trigger. A coroutine waits three
 * seconds, then plays the bending-metal sound, shakes the camera, swaps the pedestrian for its
 * falling version and plays the sign animation.
 */
using UnityEngine;
using System.Collections;

public class OrdealFallCutsceneController : MonoBehaviour
{
    public AudioSource Source;
    public SoundEffect SfxBendingMetal;

    public GameObject Pedestrian;
    public GameObject FallingPedestrian;
    public Animation FallingSignAnimation;

    public void OnTriggerEnter2D(Collider2D objectInRange) {
        if (objectInRange.gameObject.CompareTag("Player")) {
            StartCoroutine(WaitAndContinueAnimation());

            // The coroutine keeps running after the collider is disabled, and disabling it keeps
            // later entries from starting a second cutscene.
            this.collider2D.enabled = false;
        }
    }

    private IEnumerator WaitAndContinueAnimation() {
        yield return new WaitForSeconds(3);

        LevelManager.Instance.SoundSystem.PlayFromCustomSource(Source, SfxBendingMetal);
        LevelManager.Instance.ShakeCamera(.2f);

        Pedestrian.SetActive(false);
        FallingPedestrian.SetActive(true);
        
        FallingSignAnimation.Play();
    }
}
