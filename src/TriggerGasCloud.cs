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
            var gasCloud = LevelManager.Instance.StartGasCloud();

            // Custom speed
            gasCloud.Speed = this.Speed;

            // For cutscenes, maybe
            gasCloud.EnforceMaxDistance = this.EnforceMaxDistance;
            this.collider2D.enabled = false;
        }
    }
}
