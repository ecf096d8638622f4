/*
 * Emits particles at this object's position at a steady rate and reuses them through a queue. A
 * particle that hits a slope is deactivated and queued. The next emission takes from the queue
 * before instantiating a new copy of the prefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CustomParticleSystemBehaviour : MonoBehaviour
{
    public GameObject ParticlePrefab;
    private Queue<GameObject> particlesCache = new Queue<GameObject>();
    private Transform myTransform;
    public float ParticlesPerSecond = 1.0f;
    private float currentTime = 0.0f;
    
    private void Start()
    {
        myTransform = transform;
        if (ParticlesPerSecond <= 0.0f)
            ParticlesPerSecond = 1.0f;
        // A random start time between 0 and 1 s shifts when the first particle is emitted.
        currentTime = UnityEngine.Random.Range(0.0f, 1.0f);
    }

    private void FixedUpdate()
    {
        currentTime += Time.fixedDeltaTime;
        // At 4 per second the period is 0.25 s. The timer resets to zero instead of subtracting
        // the period, so leftover time is dropped and the actual rate runs slightly lower.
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
    }

    private void EmitParticle()
    {
        GameObject particleInstance = null;

        if (particlesCache.Count > 0)
        {
            particleInstance = particlesCache.Dequeue();
            particleInstance.SetActive(true);
            particleInstance.transform.position = myTransform.position;
            // Reused particles get their velocity cleared, while new copies start with the
            // prefab's own state.
            particleInstance.rigidbody2D.velocity = Vector2.zero;
        }
        else
        {
            particleInstance = (GameObject)Instantiate(ParticlePrefab, myTransform.position, Quaternion.identity);
            // Only new copies are hooked up; the delegate stays on the instance through every
            // reuse.
            particleInstance.GetComponent<CustomParticleBehaviour>().OnParticleCollision = OnParticleCollisionCallback;
            particleInstance.transform.parent = myTransform;
        }
    }
}
