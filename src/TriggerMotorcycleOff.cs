using UnityEngine;

/// <summary>
/// Removes the motorcycle from the level.
/// </summary>
public class TriggerMotorcycleOff : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D objectInRange)
    {
        if (objectInRange.gameObject.CompareTag("Motorcycle"))
        {
            LevelManager.Instance.EndBikeRide();
        }
    }
}
