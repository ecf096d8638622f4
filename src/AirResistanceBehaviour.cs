/*
 * Damps the horizontal speed of boxes and projectiles while they stay inside this trigger, and
 * leaves their vertical speed alone.
 */
using UnityEngine;

public class AirResistanceBehaviour : MonoBehaviour
{
    public float Resistance = 1.0f;

    private void OnTriggerStay2D(Collider2D objectInRange)
    {
        if (objectInRange.gameObject.CompareTag("Box") || objectInRange.gameObject.CompareTag("Projectile"))
        {
            Vector2 velocity = objectInRange.rigidbody2D.velocity;
            // Each physics step moves x velocity toward zero by the fraction
            // Resistance*fixedDeltaTime; for example, 1.0*0.02 removes 2% per step.
            objectInRange.rigidbody2D.velocity = new Vector2(Mathf.Lerp(velocity.x, 0.0f, Resistance * Time.fixedDeltaTime), velocity.y);
        }
    }
}
