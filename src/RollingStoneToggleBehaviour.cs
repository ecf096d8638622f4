/*
 * When the player or any box enters the trigger, toggles the rolling stone, shakes the camera and
 * disables the trigger so it acts once. Every entry is logged, matched or not.
 */
using UnityEngine;

public class RollingStoneToggleBehaviour : MonoBehaviour
{
    public RollingStoneBehaviour RollingStone;

    private void OnTriggerEnter2D(Collider2D objectInRange) {
        Trace.Log(TracingOptions.Puzzle, "Rolling Stone Trigger");

        if (objectInRange.gameObject.CompareTag("Player") || 
            objectInRange.gameObject.CompareTag("Box")) {
            Trace.Log(TracingOptions.Puzzle, "Rolling Stone Toggled.");

            RollingStone.Toggle();
            LevelManager.Instance.ShakeCamera(.5f);
            this.collider2D.enabled = false;
        }
    }
}
