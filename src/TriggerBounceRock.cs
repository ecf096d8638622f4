using UnityEngine;

public class TriggerBounceRock : MonoBehaviour
{
    public void OnTriggerEnter2D(Collider2D objectInRange)
    {
        if (objectInRange.CompareTag("Projectile"))
        {
            // Reset velocity (especially after the first bounce when the prefab
            // already has some initial velocity defined)
            objectInRange.rigidbody2D.velocity = new Vector2(0, 0);

            // Add a motor to roll from left to right
            var motor = objectInRange.gameObject.AddComponent<RollingMotorBehaviour>();
            motor.Torque = -1.5f;
        }
    }
}
