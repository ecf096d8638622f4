/*
 * Stand-in for the Unity engine: plain 2D physics. A non-kinematic Rigidbody2D turns the forces
 * and torques added since the last fixed step into velocity and moves by it; raycasts really test
 * the enabled colliders (boxes and circles from their transform, polygons by their bounds). There
 * is no gravity, no collision detection or response and no joint solving: joints and materials
 * only hold their settings, and trigger and collision messages come from the host.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        internal Vector2 force;
        internal float torque;

        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;
        public bool fixedAngle { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float angularDrag { get; set; } = 0.05f;
        public Vector2 centerOfMass { get; set; }
        /// <summary>
        /// Fixed at 1 unless set, as centerOfMass is at zero; Unity derives both from the body's
        /// colliders and mass.
        /// </summary>
        public float inertia { get; set; } = 1f;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public float rotation
        {
            get { return transform.rotation.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0, 0, value); }
        }

        public void AddForce(Vector2 force)
        {
            this.force += force;
        }

        public void AddTorque(float torque)
        {
            this.torque += torque;
        }

        /// <summary>
        /// Moves the transform at once here; Unity instead moves the body during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector2 position)
        {
            this.position = position;
        }

        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                velocity += force * (dt / mass);
                if (!fixedAngle) angularVelocity += torque / inertia * dt * Mathf.Rad2Deg;
                position += velocity * dt;
                if (!fixedAngle && angularVelocity != 0) rotation += angularVelocity * dt;
            }
            force = Vector2.zero;
            torque = 0;
        }
    }

    public sealed class PhysicsMaterial2D : Object
    {
        /// <summary>
        /// Internal here, so game code cannot create one; Unity's PhysicsMaterial2D has a public
        /// constructor.
        /// </summary>
        internal PhysicsMaterial2D()
        {
        }
    }

    public class Collider2D : Behaviour
    {
        public PhysicsMaterial2D sharedMaterial;

        /// <summary>The ray's entry fraction of (0..1 over the whole ray) and the surface normal; 0 when it starts inside.</summary>
        internal virtual bool Intersect(Vector2 origin, Vector2 ray, out float fraction, out Vector2 normal)
        {
            fraction = 0;
            normal = Vector2.zero;
            return false;
        }

        /// <summary>Slab test of a ray against a box given in local coordinates of a frame rotated by angle around centre.</summary>
        internal static bool IntersectBox(Vector2 origin, Vector2 ray, Vector2 centre, Vector2 halfSize, float angle, out float fraction, out Vector2 normal)
        {
            Quaternion inverse = Quaternion.Euler(0, 0, -angle);
            Vector2 o = inverse * (Vector3)(origin - centre);
            Vector2 d = inverse * (Vector3)ray;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            Vector2 localNormal = Vector2.zero;
            fraction = 0;
            normal = Vector2.zero;
            for (int axis = 0; axis < 2; axis++)
            {
                float start = axis == 0 ? o.x : o.y, direction = axis == 0 ? d.x : d.y, half = axis == 0 ? halfSize.x : halfSize.y;
                if (Mathf.Abs(direction) < 1e-9f)
                {
                    if (start < -half || start > half) return false;
                    continue;
                }
                float t1 = (-half - start) / direction, t2 = (half - start) / direction;
                float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                if (near > enter)
                {
                    enter = near;
                    float side = -Mathf.Sign(direction);
                    localNormal = axis == 0 ? new Vector2(side, 0) : new Vector2(0, side);
                }
                exit = Math.Min(exit, far);
            }
            if (enter > exit || exit < 0 || enter > 1) return false;
            fraction = Math.Max(enter, 0);
            normal = enter < 0 ? -ray.normalized : (Vector2)(Quaternion.Euler(0, 0, angle) * (Vector3)localNormal);
            return true;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);

        internal override bool Intersect(Vector2 origin, Vector2 ray, out float fraction, out Vector2 normal)
        {
            Vector3 scale = transform.lossyScale;
            Vector2 half = new Vector2(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y)) * 0.5f;
            Vector2 centre = transform.position;
            return IntersectBox(origin, ray, centre, half, transform.rotation.eulerAngles.z, out fraction, out normal);
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        /// <summary>
        /// An internal field here, so game code cannot read or set it; Unity's CircleCollider2D
        /// exposes radius as a public property.
        /// </summary>
        internal float radius = 0.5f;

        internal override bool Intersect(Vector2 origin, Vector2 ray, out float fraction, out Vector2 normal)
        {
            Vector3 scale = transform.lossyScale;
            float r = radius * Math.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            Vector2 centre = transform.position;
            Vector2 m = origin - centre;
            float a = Vector2.Dot(ray, ray), b = Vector2.Dot(m, ray), c = Vector2.Dot(m, m) - r * r;
            fraction = 0;
            normal = Vector2.zero;
            if (c <= 0)
            {
                normal = -ray.normalized;
                return true;
            }
            float discriminant = b * b - a * c;
            if (a == 0 || discriminant < 0) return false;
            fraction = (-b - (float)Math.Sqrt(discriminant)) / a;
            if (fraction < 0 || fraction > 1) return false;
            normal = (origin + ray * fraction - centre).normalized;
            return true;
        }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        private Vector2[] pointValues = new Vector2[0];

        /// <summary>As in Unity, the collider hands out and takes copies of its points.</summary>
        public Vector2[] points
        {
            get { return (Vector2[])pointValues.Clone(); }
            set { pointValues = (Vector2[])value.Clone(); }
        }

        internal override bool Intersect(Vector2 origin, Vector2 ray, out float fraction, out Vector2 normal)
        {
            fraction = 0;
            normal = Vector2.zero;
            if (points.Length == 0) return false;
            Vector2[] world = points.Select(p => (Vector2)transform.TransformPoint(p)).ToArray();
            Vector2 min = new Vector2(world.Min(p => p.x), world.Min(p => p.y));
            Vector2 max = new Vector2(world.Max(p => p.x), world.Max(p => p.y));
            return IntersectBox(origin, ray, (min + max) * 0.5f, (max - min) * 0.5f, 0, out fraction, out normal);
        }
    }

    public struct RaycastHit2D
    {
        internal Collider2D hitCollider;

        public Collider2D collider { get { return hitCollider; } }
        public Transform transform { get { return hitCollider == null ? null : hitCollider.transform; } }
        public Rigidbody2D rigidbody { get { return hitCollider == null ? null : AttachedBody(hitCollider.transform); } }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float fraction { get; internal set; }

        static Rigidbody2D AttachedBody(Transform t)
        {
            for (; t != null; t = t.parentTransform)
            {
                Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                if (body != null) return body;
            }
            return null;
        }
    }

    public static class Physics2D
    {
        static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // An infinite distance is cut to 1e6 units, so colliders farther away are missed,
            // unlike Unity, where such a ray is unbounded.
            Vector2 ray = direction.normalized * (float.IsInfinity(distance) ? 1e6f : distance);
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D collider in Engine.All<Collider2D>())
            {
                float fraction;
                Vector2 normal;
                if (!collider.isEnabled || (layerMask & (1 << collider.go.layer)) == 0) continue;
                if (collider.Intersect(origin, ray, out fraction, out normal))
                    hits.Add(new RaycastHit2D { hitCollider = collider, fraction = fraction, normal = normal, point = origin + ray * fraction });
            }
            return hits.OrderBy(h => h.fraction).ToList();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return Cast(origin, direction, distance, layerMask).FirstOrDefault();
        }

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = Cast(origin, direction, distance, layerMask);
            int count = Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, count);
            return count;
        }
    }

    public sealed class Collision2D
    {
        internal GameObject other;
        internal ContactPoint2D[] contactPoints;

        public GameObject gameObject { get { return other; } }
        public ContactPoint2D[] contacts { get { return contactPoints; } }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor { get; set; }
        public Vector2 connectedAnchor { get; set; }
    }

    public sealed class HingeJoint2D : AnchoredJoint2D
    {
        public bool useMotor { get; set; }
        public JointMotor2D motor { get; set; }
        public JointAngleLimits2D limits { get; set; }
    }

    public sealed class SpringJoint2D : AnchoredJoint2D
    {
        public float distance { get; set; } = 1f;
    }

    public sealed class DistanceJoint2D : AnchoredJoint2D
    {
    }

    public struct JointMotor2D
    {
        public float motorSpeed { get; set; }
        public float maxMotorTorque { get; set; }
    }

    public struct JointAngleLimits2D
    {
        public float min { get; set; }
        public float max { get; set; }
    }
}
