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
            Rigidbody2D rigidbody2D = objectInRange.rigidbody2D;
            rigidbody2D.velocity = Vector2.zero;
            rigidbody2D.mass = 1.0f;
            if (DynamicMass)
                StartCoroutine(AddDynamicMass(objectInRange.gameObject));
        }
    }

    private IEnumerator AddDynamicMass(GameObject go)
    {
        yield return new WaitForSeconds(3f);
        go.AddComponent<DynamicMassBehaviour>();
    }
}
