/*
 * Plays a random entry of Sounds on this object's AudioSource at a steady rate. Update adds up
 * time and plays once the interval 1/SoundsPerSecond has passed. Start replaces a zero or negative
 * rate with 1.
 */
using UnityEngine;

public class PlayRandomSound : MonoBehaviour
{
    public SoundEffect[] Sounds;
    public float SoundsPerSecond;

    private float currentTime;
    private AudioSource myAudioSource;

    private void Start() {
        myAudioSource = GetComponent<AudioSource>();

        if (SoundsPerSecond <= 0f) {
            SoundsPerSecond = 1f;
        }
    }

    private void Update() {
        if (SoundsPerSecond == 0)
            return;

        currentTime += Time.deltaTime;
        // At 2 per second the interval is 0.5 s. Resetting to 0 drops any overshoot past the
        // interval.
        if (currentTime > (1f / SoundsPerSecond)) {
            currentTime = 0f;
            LevelManager.Instance.SoundSystem.PlayFromCustomSource(myAudioSource, Sounds[Random.Range(0, Sounds.Length)]);
        }
    }
}
