using UnityEngine;

/// <summary>
/// Disables the current hint element, as the sequence of boxes to rotate
/// is not visible anymore (the current content is not to be trusted).
/// </summary>
public class TriggerHintEnd : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D objectInRange)
    {
        if (objectInRange.CompareTag("Player"))
        {
            // Disable the hint element
            LevelManager.Instance.DisableCurrentHint();

            // Only run once
            this.collider2D.enabled = false;
        }
    }
}
