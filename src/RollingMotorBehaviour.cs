/*
 * Applies a constant torque to its rigidbody every physics step. The default -1 turns it
 * clockwise.
 */
using UnityEngine;

public class RollingMotorBehaviour : MonoBehaviour
{
    private Rigidbody2D myRigidbody;

    public float Torque = -1;

    private void Awake() {
        myRigidbody = this.rigidbody2D;
    }

    private void FixedUpdate() {
        myRigidbody.AddTorque(Torque);
    }
}
