using UnityEngine;

/// <summary>
/// Checks at each update the position of a character: if it's between the
/// defined boundaries, the target collider is disabled.
/// </summary>
public class TriggerDisableObjectWithinBoundaries : MonoBehaviour
{
    public Transform LeftBoundary;

    public Transform RightBoundary;

    public Collider2D Target;

    private Transform targetTransform;

    void Awake()
    {
        this.targetTransform = this.Target.transform;
    }

    void Update()
    {
        if (targetTransform.position.x >= this.LeftBoundary.position.x
            && targetTransform.position.x <= this.RightBoundary.position.x)
        {
            this.Target.enabled = false;
        }
        else
        {
            this.Target.enabled = true;
        }
    }
}
