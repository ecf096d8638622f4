/*
 * Turns a set of physics-driven body parts into a ragdoll that takes over a character's pose.
 * Awake finds ten child parts by name. Setup then copies each matching character bone's position
 * and rotation onto its part, enables any hinge joint, makes the part dynamic and gives it the
 * character's velocity plus a spin. SetGender reads the facing direction that Setup stores, so it
 * should run after Setup to pick the right hair piece.
 */
using UnityEngine;

public class Ragdoll : MonoBehaviour {
    Transform body;
    Transform head;
    Transform leftUpperArm;
    Transform leftLowerArm;
    Transform leftUpperLeg;
    Transform leftLowerLeg;
    Transform rightUpperArm;
    Transform rightLowerArm;
    Transform rightUpperLeg;
    Transform rightLowerLeg;

    public GameObject Skirt;
    public GameObject HairLeft;
    public GameObject HairRight;
    /// <summary>
    /// Holds the scale multiplier passed to Setup, and is 1 until then. Its sign selects the hair
    /// side, and its value multiplies every bone angle in GetBoneRotation.
    /// </summary>
    private float facingDirection = 1;

    public void Awake()
    {
        var tf = transform;
        body = tf.FindChild("Body");
        head = tf.FindChild("Head");
        leftUpperArm = tf.FindChild("LeftUpperArm");
        leftLowerArm = tf.FindChild("LeftLowerArm");
        leftUpperLeg = tf.FindChild("LeftUpperLeg");
        leftLowerLeg = tf.FindChild("LeftLowerLeg");
        rightUpperArm = tf.FindChild("RightUpperArm");
        rightLowerArm = tf.FindChild("RightLowerArm");
        rightUpperLeg = tf.FindChild("RightUpperLeg");
        rightLowerLeg = tf.FindChild("RightLowerLeg");
    }

    public void Setup(
        float scaleMultiplier,
        Vector2 originalVelocity,
        Transform bodyTransform,
        Transform headTransform,
        Transform leftUpperArmTransform,
        Transform leftLowerArmTransform,
        Transform leftUpperLegTransform,
        Transform leftLowerLegTransform,
        Transform rightUpperArmTransform,
        Transform rightLowerArmTransform,
        Transform rightUpperLegTransform,
        Transform rightLowerLegTransform
        ) {

        this.facingDirection = scaleMultiplier;

        // Body and head pass 180, so their rotation is taken relative to a half-turn, while the
        // limbs use the default of 0.
        SetupBodyPart(body, bodyTransform, originalVelocity, 180);
        SetupBodyPart(head, headTransform, originalVelocity, 180);
        SetupBodyPart(leftUpperArm, leftUpperArmTransform, originalVelocity);
        SetupBodyPart(leftLowerArm, leftLowerArmTransform, originalVelocity);
        SetupBodyPart(leftUpperLeg, leftUpperLegTransform, originalVelocity);
        SetupBodyPart(leftLowerLeg, leftLowerLegTransform, originalVelocity);
        SetupBodyPart(rightUpperArm, rightUpperArmTransform, originalVelocity);
        SetupBodyPart(rightLowerArm, rightLowerArmTransform, originalVelocity);
        SetupBodyPart(rightUpperLeg, rightUpperLegTransform, originalVelocity);
        SetupBodyPart(rightLowerLeg, rightLowerLegTransform, originalVelocity);
    }

    public void SetGender(bool isBoy) {
        // Only a girl changes anything: the skirt and one hair piece chosen by facing direction
        // are switched on, and a boy leaves all three as they are.
        if (!isBoy) {
            Skirt.SetActive(true);
            if (facingDirection > 0) {
                HairLeft.SetActive(true);
            }
            else {
                HairRight.SetActive(true);
            }
        }
    }

    private void SetupBodyPart(Transform ragdollPart, Transform characterPart, Vector2 originalVelocity, float originalAngle = 0.0f)
    {
        ragdollPart.position = characterPart.position;
        ragdollPart.rotation = GetBoneRotation(characterPart.rotation, originalAngle);

        HingeJoint2D joint = ragdollPart.gameObject.GetComponent<HingeJoint2D>();
        // Parts without a hinge joint are still positioned and made dynamic.
        if (joint != null)
        {
            joint.enabled = true;
        }

        // The velocity is applied after isKinematic is cleared. The torque of 100 spins in the
        // direction of horizontal travel, and because Mathf.Sign returns 1 for zero, a motionless
        // part spins the same way as one moving right.
        ragdollPart.rigidbody2D.isKinematic = false;
        ragdollPart.rigidbody2D.velocity = originalVelocity;
        ragdollPart.rigidbody2D.AddTorque(100 * Mathf.Sign(originalVelocity.x));
    }

    private Quaternion GetBoneRotation(Quaternion targetRotation, float originalAngle = 0.0f)
    {
        // A bone z of 200 with originalAngle 180 and facingDirection -1 gives -20 degrees, so the
        // pose is mirrored for a negative scale.
        return Quaternion.Euler(0, 0, (targetRotation.eulerAngles.z - originalAngle) * facingDirection);
    }
}
