/*
 * Holds the sound callbacks for the falling sign, and each public method plays one effect on the
 * shared Source. OnAnimationEnded also shakes the camera and deactivates DeathZone, so the death
 * zone stays active only until that method is called.
 */
using UnityEngine;

public class OrdealFallingSignBehaviour : MonoBehaviour
{
    public AudioSource Source;
    public GameObject DeathZone;

    public SoundEffect SfxMetalImpact;
    public SoundEffect SfxSignSwing;
    public SoundEffect SfxSignSwingBack;
    public SoundEffect SfxSignFall;

    public void OnSignSwing() {
        LevelManager.Instance.SoundSystem.PlayFromCustomSource(Source, SfxSignSwing);
    }

    public void OnSignSwingBack() {
        LevelManager.Instance.SoundSystem.PlayFromCustomSource(Source, SfxSignSwingBack);
    }

    public void OnSignFall() {
        LevelManager.Instance.SoundSystem.PlayFromCustomSource(Source, SfxSignFall);
    }

    public void OnAnimationEnded() {
        LevelManager.Instance.SoundSystem.PlayFromCustomSource(Source, SfxMetalImpact);
        LevelManager.Instance.ShakeCamera(.1f);

        DeathZone.SetActive(false);
    }
}
