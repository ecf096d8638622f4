using UnityEngine;

/// <summary>
/// Switches music when the player walks by.
/// </summary>
public class TriggerPlayMusic : MonoBehaviour
{
    public Music Music;

    void OnTriggerEnter2D(Collider2D objectInRange)
    {
        if (objectInRange.gameObject.CompareTag("Player"))
        {
            LevelManager.Instance.SoundSystem.PlayMusic(this.Music);
        }
    }
}
