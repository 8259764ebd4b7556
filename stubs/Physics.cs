// Stand-in for the Unity engine's physics (UnityEngine): no simulation. A Rigidbody keeps the
// velocity that code gives it; AddForce adds force / mass × 0.02 s and the flat ground takes any
// downward part. Bodies never move or collide by themselves: the host delivers contacts. Raycast
// and OverlapSphere test the active colliders' bounds against the layer mask.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public Vector3 centerOfMass;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public void AddForce(Vector3 force)
        {
            if (force.y < 0) force.y = 0;
            // The velocity changes at once, inside this call; Unity applies a force of the default
            // Force mode during the next physics step.
            velocity += force / mass * 0.02f;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>The world axis-aligned box around the turned, scaled box.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 half = Vector3.Scale(size, transform.lossyScale) * 0.5f;
                Quaternion r = transform.rotation;
                Vector3 ax = r * new Vector3(half.x, 0, 0), ay = r * new Vector3(0, half.y, 0), az = r * new Vector3(0, 0, half.z);
                var ext = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
                return new Bounds(transform.TransformPoint(center), ext * 2f);
            }
        }
    }

    public struct WheelHit
    {
        public Vector3 point, normal;
        public float forwardSlip;
    }

    /// <summary>Keeps its torques and steer angle and always stands on flat ground.</summary>
    public class WheelCollider : Collider
    {
        public float motorTorque, brakeTorque, steerAngle, radius = 0.5f;
        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit { point = transform.position - new Vector3(0, radius, 0), normal = Vector3.up };
            return true;
        }
        /// <summary>
        /// The pose is the transform's own; Unity gives the wheel's pose after suspension travel
        /// and wheel spin.
        /// </summary>
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts = new ContactPoint[0];
        public Rigidbody rigidbody => collider ? collider.attachedRigidbody : null;
        public Transform transform => rigidbody ? rigidbody.transform : collider.transform;
        public ContactPoint GetContact(int index) => contacts[index];
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        static IEnumerable<Collider> Active(int layerMask) => EngineLoop.components.OfType<Collider>()
            .Where(c => !c.destroyed && c.enabled && !c.gameObject.isAsset && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            foreach (Collider c in Active(layerMask))
            {
                if (c.bounds.IntersectRay(ray, out float d) && d <= maxDistance && (!found || d < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
                    found = true;
                }
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Active(layerMask).Where(c => (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
    }
}
