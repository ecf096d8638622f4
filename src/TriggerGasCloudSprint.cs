/*
 * Fast-forwards the gas cloud when a player or a box enters, depending on which detection flags
 * are set. Disabling the collider allows this only once.
 */
using UnityEngine;

public class TriggerGasCloudSprint : MonoBehaviour
{
    public bool DetectPlayer;
    public bool DetectBox;

    void OnTriggerEnter2D(Collider2D objectInRange)
    {
        // The player is checked first. A box is considered only when this condition fails.
        if (this.DetectPlayer && objectInRange.CompareTag("Player"))
        {
            LevelManager.Instance.FastForwardGasCloud();
            this.collider2D.enabled = false;
        }
        else if (this.DetectBox && objectInRange.CompareTag("Box"))
        {
            LevelManager.Instance.FastForwardGasCloud();
            this.collider2D.enabled = false;
        }
    }
}
