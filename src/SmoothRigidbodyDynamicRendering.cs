/*
 * Smooths the drawn position of a child named Armature between physics steps. FixedUpdate records
 * the tracked transform's position, and each Update interpolates from that record to the current
 * position by how far frame time has run past the last fixed step. The tracked transform is this
 * object's own unless SetAlternateTarget supplies another. While the character runs, pushes or
 * pulls, a small vertical bob is added.
 */
using UnityEngine;

public class SmoothRigidbodyDynamicRendering : MonoBehaviour {

    Transform myTransform;

    Transform armature;
    Vector3 previousPosition = Vector3.zero;
    Vector3 armaturePosition = Vector3.zero;

    private Transform alternateTransform;
    private Transform CurrentTransform {
        get {
            if (alternateTransform != null) {
                return alternateTransform;
            }
            return myTransform;
        }
    }

    private float timeSinceOscillationStarted;

    private CharacterBehaviour character;

    void Awake()
    {
        myTransform = transform;
        character = GetComponent<CharacterBehaviour>();
        armature = myTransform.FindChild("Armature");
    }

    void Start()
    {
        previousPosition = CurrentTransform.position;
    }

    void FixedUpdate()
    {
        previousPosition = CurrentTransform.position;
    }

    void Update()
    {
        // A jump of more than 2 units, such as a teleport, is snapped to instead of interpolated.
        if (Vector3.Distance(CurrentTransform.position, previousPosition) > 2)
        {
            ResetPhysicsPosition();
        }

        // With a fixed step of 0.02 s and Time.time 0.005 s past fixedTime, the factor is 0.25.
        float factor = (Time.time - Time.fixedTime) / Time.fixedDeltaTime;

        armaturePosition = Vector3.Lerp(previousPosition, CurrentTransform.position, factor);
        if (character.CurrentState == PlayerState.Running)
        {
            timeSinceOscillationStarted += Time.deltaTime;
            // The bob ranges from 0 to -0.04, so the armature only dips. Running bobs at twice the
            // frequency of pushing or pulling, and other states restart the phase.
            armaturePosition.y += 0.02f * Mathf.Sin(16 * timeSinceOscillationStarted) - 0.02f;
        }
        else if (character.CurrentState == PlayerState.Pushing || character.CurrentState == PlayerState.Pulling)
        {
            timeSinceOscillationStarted += Time.deltaTime;
            armaturePosition.y += 0.02f * Mathf.Sin(8 * timeSinceOscillationStarted) - 0.02f;
        }
        else
        {
            timeSinceOscillationStarted = 0;
        }
        armature.position = armaturePosition;
    }

    public void SetAlternateTarget(Transform altTransform) {
        alternateTransform = altTransform;
    }

    public void ResetPhysicsPosition()
    {
        previousPosition = armature.position = CurrentTransform.position;
    }
}
