using UnityEngine;

/// <summary>
/// Switch the rolling direction of the object rolling on the truck cover
/// (because of the slope).
/// </summary>
public class TriggerFlipRollingDirection : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D objectInRange)
    {
        if (objectInRange.gameObject.CompareTag("Projectile"))
        {
            objectInRange.GetComponent<KeepRollingBehaviour>().Flip();
        }
    }
}
