/*
 * Sets the attached body's centre of mass from the inspector value on Awake, in edit mode as well,
 * and marks that point with a red gizmo.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CenterOfMassBehaviour : MonoBehaviour
{
    public Vector2 CenterOfMass = Vector2.zero;

    private void Awake()
    {
        rigidbody2D.centerOfMass = CenterOfMass;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position + (Vector3)CenterOfMass, 0.1f);
    }
}
