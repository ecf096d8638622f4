/*
 * Forwards every collision of this particle, with no tag filter, to the subscribed delegate when
 * one is set.
 */
using UnityEngine;

public class ParticleBehaviour : MonoBehaviour
{
    public delegate void OnParticleCollisionCallback(GameObject particle, Collision2D objectInRange);
    public OnParticleCollisionCallback OnParticleCollision;

    private void OnCollisionEnter2D(Collision2D objectInRange)
    {
        if (OnParticleCollision != null)
        {
            OnParticleCollision(gameObject, objectInRange);
        }
    }
}
