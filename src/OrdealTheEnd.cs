/*
 * Ends the game when the WheelChair box enters the trigger: it unlocks the TheEnd achievement,
 * records the last level as reached and starts the ending fade-out.
 */
using UnityEngine;

public class OrdealTheEnd : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D objectInRange) {
        if (objectInRange.gameObject.CompareTag("Box") 
            && objectInRange.gameObject.name.Equals("WheelChair")) {
            Steamworks.Instance.UnlockAchievement(Achievement.TheEnd);

            // Level indices start at 0, so with 10 levels this is 9. Saving only when it is higher
            // keeps stored progress from going down.
            int endLevel = LevelManager.Instance.Levels.Length - 1;
            if (Storage.Instance.Settings.MaxLevelReached < endLevel) {
                Storage.Instance.Settings.MaxLevelReached = endLevel;
                Storage.Instance.Save();
            }

            LevelManager.Instance.FadeOutTheEnd();
            this.collider2D.enabled = false;
        }
    }
}
