using UnityEngine;

/// <summary>
/// Starts a gas cloud sequence when the player walks by.
/// </summary>
public class TriggerGasCloud : MonoBehaviour
{
    public float Speed = 0.2f;

    public bool EnforceMaxDistance = true;

    void OnTriggerEnter2D(Collider2D objectInRange)
    {
        if (objectInRange.gameObject.CompareTag("Player"))
        {
            var script = LevelManager.Instance.StartGasCloud();

            // Custom speed
            script.Speed = this.Speed;

            // For cutscenes, maybe
            script.EnforceMaxDistance = this.EnforceMaxDistance;
            this.collider2D.enabled = false;
        }
    }
}
