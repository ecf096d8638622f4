using UnityEngine;

/// <summary>
/// When the player hits the trigger area, the gas cloud will be destroyed,
/// removing the collider of the player from the whole scene.
/// </summary>
public class TriggerDisposeGasCloud : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D objectInRange)
    {
        if (objectInRange.gameObject.CompareTag("Player"))
        {
            LevelManager.Instance.DisposeGasCloud();
            this.collider2D.enabled = false;
        }
    }
}
