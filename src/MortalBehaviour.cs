/*
 * Spawns the ragdoll prefab at the character's position and hands it the live bone transforms, the
 * x scale and a starting velocity. It then deactivates the character and passes the ragdoll to the
 * level manager. Kill guards with a one-shot flag, while KillStuntDouble unparents first and takes
 * velocity from an optional caller-supplied body.
 */
using UnityEngine;

public class MortalBehaviour : MonoBehaviour
{
    public GameObject RagdollPrefab;
    public Transform BodyBone;
    public Transform HeadBone;
    public Transform LeftUpperArmBone;
    public Transform LeftLowerArmBone;
    public Transform LeftUpperLegBone;
    public Transform LeftLowerLegBone;
    public Transform RightUpperArmBone;
    public Transform RightLowerArmBone;
    public Transform RightUpperLegBone;
    public Transform RightLowerLegBone;

    /// <summary>
    /// Set once by Kill and never cleared, so a reactivated object still ignores later Kill calls.
    /// </summary>
    private bool isDeadAlready = false;
    private Transform myTransform;
    /// <summary>
    /// Assigned only in Start, so both kill methods need Start to have run first.
    /// </summary>
    private LevelManager levelManager;

    private void Awake()
    {
        myTransform = transform;
    }

    private void Start()
    {
        levelManager = FindObjectOfType<LevelManager>();
    }

    public void Kill()
    {
        if (isDeadAlready)
        {
            Trace.LogWarning(TracingOptions.Ragdoll, "Dead alread.");
            return;
        }

        Trace.Log(TracingOptions.Ragdoll, "Dead.");
        isDeadAlready = true;

        Ragdoll ragdoll = ((GameObject)Instantiate(RagdollPrefab, transform.position, Quaternion.identity)).GetComponent<Ragdoll>();
        Rigidbody2D rb = rigidbody2D;
        // A character with no 2D body gives the ragdoll zero velocity.
        ragdoll.Setup(myTransform.localScale.x, rb != null ? rb.velocity : Vector2.zero, BodyBone, HeadBone,
                LeftUpperArmBone, LeftLowerArmBone, LeftUpperLegBone, LeftLowerLegBone,
                RightUpperArmBone, RightLowerArmBone, RightUpperLegBone, RightLowerLegBone);

        gameObject.SetActive(false);

        levelManager.StartDeathSequence(ragdoll);
    }

    public void KillStuntDouble(Rigidbody2D rb = null)
    {
        myTransform.parent = null;
        Ragdoll ragdoll = ((GameObject)Instantiate(RagdollPrefab, transform.position, Quaternion.identity)).GetComponent<Ragdoll>();
        // Velocity comes from the passed body, not this object's own, and is zero when none is
        // given.
        ragdoll.Setup(myTransform.localScale.x, rb != null ? rb.velocity : Vector2.zero, BodyBone, HeadBone,
                LeftUpperArmBone, LeftLowerArmBone, LeftUpperLegBone, LeftLowerLegBone,
                RightUpperArmBone, RightLowerArmBone, RightUpperLegBone, RightLowerLegBone);

        gameObject.SetActive(false);

        levelManager.StartDeathSequence(ragdoll);
    }
}
