/*
 * Plays Sound on Source whenever OnKeyframeReached is called by name, such as from an animation
 * event.
 */
using UnityEngine;

public class PlaySoundOnKeyframe : MonoBehaviour
{
    public SoundEffect Sound;
    public AudioSource Source;

    private void OnKeyframeReached() {
        LevelManager.Instance.SoundSystem.PlayFromCustomSource(Source, Sound);
    }
}
