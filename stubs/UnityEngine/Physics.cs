// Stand-in for Unity's physics (Rigidbody, Collider and its kinds, CharacterController, Collision, ContactPoint, Physics, RaycastHit, enums).
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionZ = 8, FreezeRotation = 112 }

    public enum CollisionFlags { None = 0 }

    /// <summary>Holds its state; forces change velocity at once (no simulation moves the body). Force and
    /// Acceleration act for one fixed step, Force and Impulse are divided by mass; a kinematic body ignores them.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic) velocity += Change(force, mode);
        }

        /// <summary>The torque is taken in local axes; mass stands in for inertia.</summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            if (isKinematic) return;
            var w = angularVelocity + Change(transform.rotation * torque, mode);
            angularVelocity = w.magnitude > maxAngularVelocity ? w.normalized * maxAngularVelocity : w;
        }

        /// <summary>Pushes away from the explosion (lowered by upwardsModifier), falling off linearly to 0 at the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            float distance = Vector3.Distance(transform.position, explosionPosition);
            if (explosionRadius > 0 && distance > explosionRadius) return;
            var direction = (transform.position - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
            AddForce(direction * (explosionForce * (explosionRadius > 0 ? 1 - distance / explosionRadius : 1)));
        }

        private Vector3 Change(Vector3 v, ForceMode mode) =>
            mode == ForceMode.Impulse ? v * (1f / mass)
            : mode == ForceMode.Acceleration ? v * Time.fixedDeltaTime
            : v * (Time.fixedDeltaTime / mass);
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MeshCollider : Collider { }
    public class WheelCollider : Collider { }

    /// <summary>Move shifts the transform, stopping on the ground below it (a downward Physics.Raycast), and sets velocity;
    /// isGrounded tells whether the last Move ended on the ground. A disabled controller does not move.</summary>
    public class CharacterController : Collider
    {
        public bool isGrounded { get; set; }
        public Vector3 velocity { get; private set; }

        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled) return CollisionFlags.None;
            var end = transform.position + motion;
            isGrounded = Physics.Raycast(transform.position, Vector3.down, out RaycastHit ground) && motion.y <= 0f && end.y <= ground.point.y;
            if (isGrounded) end.y = ground.point.y;
            velocity = Time.deltaTime > 0 ? (end - transform.position) * (1f / Time.deltaTime) : Vector3.zero;
            transform.position = end;
            return CollisionFlags.None;
        }
    }

    public struct ContactPoint
    {
        public ContactPoint(Vector3 point, Vector3 normal) { this.point = point; this.normal = normal; }
        public Vector3 point { get; }
        public Vector3 normal { get; }
    }

    /// <summary>What a collision message receives about the other object. Without given contacts there is one, at
    /// the other object's position, facing up.</summary>
    public class Collision
    {
        public Collision(GameObject other, Vector3 relativeVelocity, params ContactPoint[] contacts)
        {
            gameObject = other;
            this.relativeVelocity = relativeVelocity;
            this.contacts = contacts.Length > 0 ? contacts : new[] { new ContactPoint(other.transform.position, Vector3.up) };
        }

        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
        public Collider collider => gameObject.GetComponent<Collider>();
        /// <summary>The other object's own or parent Rigidbody; null for a static object.</summary>
        public Rigidbody rigidbody => gameObject.GetComponentInParent<Rigidbody>();
        public Vector3 relativeVelocity { get; }
        public ContactPoint[] contacts { get; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    /// <summary>Nothing is hit unless <see cref="RaycastHandler"/> is set (by a test or the player): it gets
    /// (origin, direction, maxDistance) and returns the hits; those within maxDistance count, nearest first.</summary>
    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public static Func<Vector3, Vector3, float, RaycastHit[]> RaycastHandler;

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) =>
            (RaycastHandler?.Invoke(origin, direction, maxDistance) ?? new RaycastHit[0])
            .Where(h => h.distance <= maxDistance).OrderBy(h => h.distance).ToArray();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) =>
            Raycast(origin, direction, out hitInfo, Mathf.Infinity);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            var hits = RaycastAll(origin, direction, maxDistance);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }
    }
}
