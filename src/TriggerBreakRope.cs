using UnityEngine;

/// <summary>
/// When the player enters the trigger area, break the rope of the wrecking ball
/// trap so that the ball can fall on the trash can or its original destination.
/// </summary>
public class TriggerBreakRope : MonoBehaviour
{
    public Transform TargetObject;

    public string TargetTag = "Box";

    void OnTriggerEnter2D(Collider2D objectInRange)
    {
        if (objectInRange.gameObject.CompareTag(this.TargetTag))
        {
            // Make the rope break in the level
            DistanceJoint2D[] joints = this.TargetObject.GetComponents<DistanceJoint2D>();
            foreach (var joint in joints)
            {
                joint.connectedBody = null;
                joint.enabled = false;
            }

            // Meanwhile make the ball a bit less heavier
            this.TargetObject.rigidbody2D.mass = 3f;
            LevelManager.Instance.ActiveTarget.GetComponent<CharacterBehaviour>().OverrideOriginalBoxMass(10f);

            // Disable this trigger
            this.collider2D.enabled = false;
        }
    }
}
