/*
 * When a motorcycle enters this trigger, it unlocks the accident achievement, kills the motorcycle
 * through LevelManager and plays the crash sound.
 */
using UnityEngine;

public class BumperBehaviour : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D objectInRange)
    {
        if (objectInRange.gameObject.CompareTag("Motorcycle"))
        {
            Steamworks.Instance.UnlockAchievement(Achievement.MotorcycleAccident);
            LevelManager.Instance.KillMotorcycle();
            LevelManager.Instance.SoundSystem.PlayCrash();
        }
    }
}
