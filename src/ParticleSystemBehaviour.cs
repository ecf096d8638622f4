/*
 * Emits pooled particles at a steady rate and plays an impact effect where one collides. Any
 * collision deactivates the particle and queues it for reuse. A hit with a contact point moves a
 * shared collision emitter there and emits one particle. A hit on a Player also kills the player
 * and emits a larger black particle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleSystemBehaviour : MonoBehaviour
{
    public GameObject ParticlePrefab;
    public GameObject CollisionEmitterPrefab;
    private ParticleSystem collisionEmitter;
    public float ParticlesPerSecond = 1.0f;
    private Queue<GameObject> particlesCache = new Queue<GameObject>();
    private float currentTime = 0.0f;

    private void Start()
    {
        if (ParticlesPerSecond <= 0.0f)
            ParticlesPerSecond = 1.0f;
        currentTime = UnityEngine.Random.Range(0.0f, 1.0f);
        // The collision emitter is created once, parented to this object, and moved to each
        // contact point.
        collisionEmitter = ((GameObject)Instantiate(CollisionEmitterPrefab, Vector3.zero, Quaternion.identity)).GetComponent<ParticleSystem>();
        collisionEmitter.transform.parent = transform;
    }

    private void FixedUpdate()
    {
        currentTime += Time.fixedDeltaTime;
        if (currentTime > 1.0f / ParticlesPerSecond)
        {
            currentTime = 0.0f;
            EmitParticle();
        }
    }

    private void OnParticleCollisionCallback(GameObject particle, Collision2D objectInRange)
    {
        particle.SetActive(false);
        particlesCache.Enqueue(particle);

        // Without a contact point, no effect plays and a Player is not killed.
        if (objectInRange.contacts.Length > 0)
        {
            collisionEmitter.transform.position = objectInRange.contacts[0].point;
            collisionEmitter.Emit(1);

            if (objectInRange.gameObject.CompareTag("Player"))
            {
                objectInRange.gameObject.GetComponent<MortalBehaviour>().Kill();

                if (objectInRange.contacts.Length > 0)
                {
                    collisionEmitter.transform.position = objectInRange.contacts[0].point;
                    // This overload emits one particle at the contact point with zero velocity,
                    // size 5, lifetime 2 and black colour.
                    collisionEmitter.Emit(
                        objectInRange.contacts[0].point,
                        Vector3.zero,
                        5f,
                        2f,
                        Color.black
                    );
                }
            }
        }
    }

    private void EmitParticle()
    {
        GameObject particleInstance = null;

        if (particlesCache.Count > 0)
        {
            particleInstance = particlesCache.Dequeue();
            particleInstance.SetActive(true);
            // Only the position is reset when a particle is reused.
            particleInstance.transform.position = transform.position;
        }
        else
        {
            particleInstance = (GameObject)Instantiate(ParticlePrefab, transform.position, Quaternion.identity);
            particleInstance.GetComponent<ParticleBehaviour>().OnParticleCollision = OnParticleCollisionCallback;
            particleInstance.transform.parent = transform;
        }
    }
}
