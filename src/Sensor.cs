/*
 * Casts a fixed-length ray from this object in one of four directions whenever InternalUpdate is
 * called. It reports the nearest hit and that hit's distance minus a threshold, and a zero or
 * negative result counts as colliding. With CheckFallout set, colliders tagged FalloutZone are
 * left out of the nearest-hit search and only raise a flag. Start caches the direction vector, and
 * FlipDirection rebuilds it. Results persist until the next InternalUpdate and are mirrored into
 * public debug fields.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Sensor : MonoBehaviour
{
    public float Range = 1;

    /// <summary>
    /// Subtracted from the hit distance, and Awake logs an error if it exceeds Range.
    /// </summary>
    public float CollisionThreshold;
    public Direction Direction;
    public LayerMask LayerMask;
    public bool CheckFallout;

    public RaycastHit2D? Info { get; private set; }
    public float? CurrentDistance { get; private set; }
    public float DebugCurrentDistance;
    public bool IsDetectingFallout { get; private set; }
    public bool DebugIsColliding;

    public bool IsColliding
    {
        // With Range 1 and threshold 0.1, a hit at fraction 0.05 gives 0.05 - 0.1 = -0.05, which
        // is colliding. No hit gives null, which is not colliding.
        get { return CurrentDistance.HasValue && CurrentDistance.Value <= 0; }
    }

    private Transform myTransform;

    private Vector2 directionVector;

    /// <summary>
    /// Holds at most three hits. RaycastNonAlloc fills this array without allocating, and only the
    /// hits it fits are examined.
    /// </summary>
    private RaycastHit2D[] raycastHits = new RaycastHit2D[3];

    public void Awake()
    {
        myTransform = transform;

        if (CollisionThreshold > Range)
        {
            Trace.LogError(TracingOptions.Misc, "Sensor misconfigured!");
        }
    }

    void Start()
    {
        directionVector = GetVectorForDirection();
    }

    public void InternalUpdate()
    {
        int numHits = Physics2D.RaycastNonAlloc(myTransform.position, directionVector, raycastHits, Range, LayerMask);

        // Results are cleared before each cast, so a miss leaves Info and CurrentDistance null and
        // the fallout flag false.
        Info = null;
        CurrentDistance = null;
        IsDetectingFallout = false;
        if (numHits > 0)
        {
            if (CheckFallout)
            {
                UpdateWithFallout(numHits);
            }
            else
            {
                UpdateWithoutFallout(numHits);
            }
        }

        DebugIsColliding = IsColliding;
        DebugCurrentDistance = CurrentDistance.HasValue ? CurrentDistance.Value : -1;
    }

    private void UpdateWithFallout(int numberOfHits)
    {
        // With a single hit, a fallout zone only sets the flag and leaves the distance null.
        if (numberOfHits == 1)
        {
            var hitInfo = raycastHits[0];
            if (hitInfo.collider.CompareTag("FalloutZone"))
            {
                IsDetectingFallout = true;
            }
            else
            {
                Info = hitInfo;
                var distance = hitInfo.fraction * Range;
                CurrentDistance = distance - CollisionThreshold;
            }
        }
        else
        {
            var newIsDetectingFallout = false;
            var currentMinimum = float.MaxValue;
            for (var i = 0; i < numberOfHits; i++)
            {
                var hit = raycastHits[i];
                if (hit.collider.CompareTag("FalloutZone"))
                {
                    newIsDetectingFallout = true;
                    continue;
                }

                var distance = (hit.fraction) * Range;
                if (distance < currentMinimum)
                {
                    Info = hit;
                    currentMinimum = distance;
                }
            }
            IsDetectingFallout = newIsDetectingFallout;
            // If every hit was a fallout zone, Info is still null from InternalUpdate, so the
            // distance stays null as well.
            CurrentDistance = Info.HasValue ? currentMinimum - CollisionThreshold : (float?)null;
        }
    }

    private void UpdateWithoutFallout(int numberOfHits)
    {
        var currentMinimum = float.MaxValue;
        // Every hit counts here, fallout zones included. Since numberOfHits is at least one, the
        // minimum is always replaced and CurrentDistance always gets a value.
        for (var i = 0; i < numberOfHits; i++)
        {
            var hit = raycastHits[i];
            var distance = (hit.fraction) * Range;
            
            if (distance < currentMinimum) {
                Info = hit;
                currentMinimum = distance;
            }
        }
        CurrentDistance = currentMinimum - CollisionThreshold;
    }

    public void FlipDirection()
    {
        // Right becomes Left and any other direction becomes Right. The cached vector is then
        // rebuilt so the next cast uses the new direction.
        Direction = Direction == Direction.Right ? Direction.Left : Direction.Right;
        directionVector = GetVectorForDirection();
    }

    public void DrawGizmos()
    {
        switch(Direction) {
            case Direction.Down:
                Gizmos.color = Color.green;
                break;
            case Direction.Right:
                Gizmos.color = Color.red;
                break;
            case Direction.Left:
                Gizmos.color = Color.yellow;
                break;
            case Direction.Up:
                Gizmos.color = Color.magenta;
                break;
        }
        Vector2 origin = myTransform.position;
        Gizmos.DrawLine(origin, origin + directionVector * Range);
    }

    void OnDrawGizmos()
    {
        DrawGizmos();
    }

    private Vector2 GetVectorForDirection()
    {
        // Down and Left are the negated up and right vectors, and an unlisted direction yields a
        // zero vector.
        switch (Direction)
        {
            case Direction.Up:
                return Vector2.up;
            case Direction.Down:
                return Vector2.up * -1;
            case Direction.Right:
                return Vector2.right;
            case Direction.Left:
                return Vector2.right * -1;
            default:
                return Vector2.zero;
        }
    }
}
