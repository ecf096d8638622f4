/*
 * Stops boxes and projectiles that enter this trigger and sets their mass to 1. With DynamicMass
 * on, it attaches a DynamicMassBehaviour to them three seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AntiGravityBehaviour : MonoBehaviour
{
    public bool DynamicMass = true;

    public void OnTriggerEnter2D(Collider2D objectInRange)
    {
        if (objectInRange.CompareTag("Box") || objectInRange.CompareTag("Projectile"))
        {
            Rigidbody2D body = objectInRange.rigidbody2D;
            body.velocity = Vector2.zero;
            body.mass = 1.0f;
            if (DynamicMass)
                StartCoroutine(AddDynamicMass(objectInRange.gameObject));
        }
    }

    private IEnumerator AddDynamicMass(GameObject go)
    {
        // The coroutine runs on this object, so destroying it during the wait skips the attach.
        // Each entry starts its own wait, so re-entering adds another component.
        yield return new WaitForSeconds(3f);
        go.AddComponent<DynamicMassBehaviour>();
    }
}
