using UnityEngine;

/// <summary>
/// Casts an achievement to Steam when the player makes it to the destination area.
/// </summary>
public class TriggerUnlockAchievement : MonoBehaviour
{
    public Achievement AchievementId;
    public string Tag = "Player";

    void OnTriggerEnter2D(Collider2D objectInRange)
    {
        if (objectInRange.gameObject.CompareTag(this.Tag))
        {
            Steamworks.Instance.UnlockAchievement(AchievementId);
        }
    }
}
