/*
 * When the box named Wheel enters this trigger, disables the Block collider and then this trigger,
 * so it fires only once.
 */
using UnityEngine;

public class OrdealDetectWheel : MonoBehaviour
{
    public BoxCollider2D Block;

    private void OnTriggerEnter2D(Collider2D objectInRange) {
        if (objectInRange.gameObject.CompareTag("Box")
            && objectInRange.gameObject.name.Equals("Wheel")) {
            Block.enabled = false;
            this.collider2D.enabled = false;
        }
    }
}
