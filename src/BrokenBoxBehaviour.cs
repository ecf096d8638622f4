/*
 * Plays the breaking sound through the assigned audio source as soon as the object starts.
 */
using UnityEngine;

public class BrokenBoxBehaviour : MonoBehaviour
{
    public AudioSource Source;
    public SoundEffect SfxBreaking;

    private void Start()
    {
        LevelManager.Instance.SoundSystem.PlayFromCustomSource(Source, SfxBreaking);
    }
}
