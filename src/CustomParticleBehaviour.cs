/*
 * Passes this particle's collisions with Slope-tagged objects to the subscribed delegate, and
 * ignores other collisions or any collision when no delegate is set.
 */
using UnityEngine;

public class CustomParticleBehaviour : MonoBehaviour
{
    public delegate void OnParticleCollisionCallback(GameObject particle, Collision2D objectInRange);
    public OnParticleCollisionCallback OnParticleCollision;

    private void OnCollisionEnter2D(Collision2D objectInRange)
    {
        if (OnParticleCollision != null && objectInRange.gameObject.CompareTag("Slope"))
        {
            OnParticleCollision(gameObject, objectInRange);
        }
    }
}
