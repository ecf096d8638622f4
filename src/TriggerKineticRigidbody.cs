using UnityEngine;

/// <summary>
/// Activates the movement of several parts in the inventory truck by detecting
/// the player (or any other object) coming too close.
/// </summary>
public class TriggerKineticRigidbody : MonoBehaviour
{
    public Rigidbody2D[] Rigidbodies;

    public string Tag = "Player";

    public bool OnlyOnce = true;

    void OnTriggerEnter2D(Collider2D objectInRange)
    {
        if (objectInRange.gameObject.CompareTag(this.Tag))
        {
            foreach (Rigidbody2D body in this.Rigidbodies)
            {
                body.isKinematic = false;
            }

            if (this.OnlyOnce)
            {
                this.collider2D.enabled = false;
            }
        }
    }
}
