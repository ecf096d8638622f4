/*
 * While the box sharing TrashCan's name stays in the trigger, locks it to the fork when its mass
 * is exactly 10 and it is still physics-driven. It becomes kinematic and is parented to Fork, so
 * it moves with the fork.
 */
using UnityEngine;

public class PlatformMagnetBehaviour : MonoBehaviour
{
    public Rigidbody2D TrashCan;
    public Transform Fork;

    private void OnTriggerStay2D(Collider2D objectInRange) {
        GameObject collidedObject = objectInRange.gameObject;
        if (collidedObject.CompareTag("Box")
            && collidedObject.name.Equals(TrashCan.name)) {

            if (TrashCan.mass == 10 // Is close
                && !TrashCan.isKinematic) { // Is free
                Trace.Log(TracingOptions.Puzzle, "Locking trash can.");
                TrashCan.isKinematic = true;
                collidedObject.transform.parent = Fork;
            }
        }
    }
}
