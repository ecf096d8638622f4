/*
 * Every LateUpdate, places the camera near its target's position, blending slightly toward an
 * interpolated point. The camera's starting depth is kept.
 */
using UnityEngine;

/// <summary>
/// Moves the camera (therefore the whole video) to simulate a scrolling effect.
/// </summary>
public class TrailerCamera : MonoBehaviour
{
    public Transform Target;

    private Vector3 previousPosition;
    private float depth;

    void Start()
    {
        previousPosition = Target.position;
        depth = this.transform.position.z;
    }

    void FixedUpdate()
    {
        previousPosition = Target.position;
    }

    void LateUpdate()
    {
        Vector3 newPosition = Target.position;
        // This is the fraction of a fixed step that has passed since the last physics update.
        float t = (Time.time - Time.fixedTime) / Time.fixedDeltaTime;

        Vector3 extrapolated = Vector3.Lerp(previousPosition, newPosition, t);

        // SmoothStep's weight is 3t²−2t³, where t is the frame time. With t = 0.016 the weight is
        // about 0.00077, so the result stays almost exactly on newPosition.
        float x = Mathf.SmoothStep(newPosition.x, extrapolated.x, Time.deltaTime);
        float y = Mathf.SmoothStep(newPosition.y, extrapolated.y, Time.deltaTime);
        this.transform.position = new Vector3(x, y, depth);
    }
}
