using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a particle system (sparks, water drops, etc.) when the player walks
/// through a specific area.
/// </summary>
public class TriggerPlayParticleSystem : MonoBehaviour
{
    public ParticleSystem Particles;
    
    public bool AutoStop;

    public float AutoStopDelay = 3;

    public void OnTriggerEnter2D(Collider2D objectInRange)
    {
        if (objectInRange.gameObject.CompareTag("Player"))
        {
            this.Particles.Play();
            this.collider2D.enabled = false;

            if (this.AutoStop)
            {
                StartCoroutine(this.WaitAndTurnOff());
            }
        }
    }

    IEnumerator WaitAndTurnOff()
    {
        yield return new WaitForSeconds(this.AutoStopDelay);

        this.Particles.Stop();
    }
}
