/*
 * Draws the child named Armature between the position recorded at the last FixedUpdate and this
 * object's current position. It interpolates by the fraction of the fixed step already elapsed.
 */
using UnityEngine;

public class SmoothRigidbodyRendering : MonoBehaviour
{
    Transform myTransform;

    Transform armature;
    Vector3 previousPosition = Vector3.zero;

    void Awake()
    {
        myTransform = transform;
        armature = myTransform.FindChild("Armature");
    }

    void Start()
    {
        previousPosition = myTransform.position;
    }

    void FixedUpdate()
    {
        previousPosition = myTransform.position;
    }

    void Update()
    {
        // Moves of more than 2 units snap both the record and the armature instead of sliding.
        if (Vector3.Distance(myTransform.position, previousPosition) > 2)
        {
            previousPosition = armature.position = myTransform.position;
        }

        float factor = (Time.time - Time.fixedTime) / Time.fixedDeltaTime;

        armature.position = Vector3.Lerp(previousPosition, myTransform.position, factor);
    }
}
