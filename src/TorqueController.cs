/*
 * Each physics step, runs a hinge joint's motor toward TargetAngle at a fixed speed and torque,
 * and turns the motor off only when the current angle equals the target exactly.
 */
using UnityEngine;

/// <summary>
/// Drives a hinge joint with a motor with all its parameters.
/// </summary>
public class TorqueController : MonoBehaviour
{
    public HingeJoint2D Hinge;

    public float Speed = 1;
    public float Torque = 1000;

    public float TargetAngle;

    private Transform myTransform;
    private JointMotor2D myMotor;

    void Awake()
    {
        this.myTransform = this.transform;
        // JointMotor2D is a struct, so this is a copy. Every change has to be written back through
        // Hinge.motor to take effect.
        this.myMotor = Hinge.motor;
    }

    public void FixedUpdate()
    {
        // DeltaAngle maps the 0–360 Euler value to the range -180 to 180. For example, 350 becomes
        // -10, so it compares correctly with a negative target.
        float currentAngle = Mathf.DeltaAngle(0, myTransform.rotation.eulerAngles.z);

        this.myMotor.maxMotorTorque = this.Torque;
        if (currentAngle < this.TargetAngle)
        {
            // Going clock wise
            this.myMotor.motorSpeed = Speed;

            this.Hinge.motor = this.myMotor;
            this.Hinge.useMotor = true;
        }
        else if (currentAngle > this.TargetAngle)
        {
            // Going counter clock wise
            this.myMotor.motorSpeed = -Speed;

            this.Hinge.motor = this.myMotor;
            this.Hinge.useMotor = true;
        }
        else
        {
            this.Hinge.useMotor = false;
        }
    }
}
