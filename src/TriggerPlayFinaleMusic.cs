using UnityEngine;

/// <summary>
/// Replaces the current music by the finale theme.
/// </summary>
public class TriggerPlayFinaleMusic : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D objectInRange)
    {
        if (objectInRange.gameObject.CompareTag("Box")
            && objectInRange.gameObject.name.Equals("Wheel"))
        {
            LevelManager.Instance.SoundSystem.PlayMusicOnAuxChannel(Music.FinalePartA);

            // Hits once
            collider2D.enabled = false;
        }
    }
}
