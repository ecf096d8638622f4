/*
 * Sits on a child of a rope link and reacts to what touches it. A player whose character root has
 * no parent grabs the parent link when that link allows grabbing. A box with a rigidbody is flung
 * when the parent has more children than RopeLink.DefaultNumberOfLinks. Awake caches the parent
 * and its RopeLink for these checks.
 */
using UnityEngine;

public class RopeLinkCollider : MonoBehaviour
{
    private Transform myParentTransform;
    private RopeLink parentRopeLink;

    private void Awake() {
        myParentTransform = this.transform.parent;
        parentRopeLink = myParentTransform.GetComponent<RopeLink>();
    }

    public void OnTriggerEnter2D(Collider2D objectInRange) {
        Trace.Log(TracingOptions.Misc, "Object: {0}, Child Count: {1}",
            objectInRange.gameObject.name, myParentTransform.childCount);

        if (parentRopeLink.CanGrab
            && objectInRange.CompareTag("Player")) {
            // The player collider's parent is taken as the character root that carries
            // CharacterBehaviour.
            Transform characterRoot = objectInRange.transform.parent;
            if (characterRoot.parent == null) {
                Trace.Log(TracingOptions.Misc, "Attempting to grab rope: {0}", objectInRange.gameObject.name);
                characterRoot.GetComponent<CharacterBehaviour>().GrabRope(parentRopeLink);
            }
        } else if (objectInRange.CompareTag("Box")
            && myParentTransform.childCount > RopeLink.DefaultNumberOfLinks
            && objectInRange.rigidbody2D != null) {
            Trace.Log(TracingOptions.Misc, "Interacting with a box: {0}", objectInRange.gameObject.name);

            // Overwrites the box's velocity with (5, 4), up and to the right, whatever it was
            // moving at before.
            objectInRange.rigidbody2D.velocity = new Vector2(5, 4);
        }
    }
}
