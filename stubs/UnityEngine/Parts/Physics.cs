// Stand-in for UnityEngine's physics components (no Unity here, no simulation): bodies keep their
// velocities, forces change them as one physics step would; positions are never integrated.
// Colliders, joints and cloth are data only.
namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType { get; set; }
        public Vector2 velocity { get; set; }

        /// <summary>
        /// Degrees per second.
        /// </summary>
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float inertia { get; set; } = 1f;

        /// <summary>
        /// Only a dynamic body takes forces. Force: dv = F / mass * fixedDeltaTime; Impulse:
        /// dv = F / mass.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType == RigidbodyType2D.Dynamic)
                velocity += force / mass * Step(mode);
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType == RigidbodyType2D.Dynamic)
                angularVelocity += torque / inertia * Step(mode) * Mathf.Rad2Deg;
        }

        private static float Step(ForceMode2D mode) => mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f;
    }

    public class Rigidbody : Component
    {
        public Vector3 angularVelocity { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;
        public float mass { get; set; } = 1f;

        /// <summary>
        /// One physics step of a torque given in local axes (the mass stands in for the inertia),
        /// capped at maxAngularVelocity.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque)
        {
            Vector3 w = angularVelocity + transform.rotation * torque / mass * Time.fixedDeltaTime;
            angularVelocity = w.magnitude > maxAngularVelocity ? w.normalized * maxAngularVelocity : w;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
    }

    public class BoxCollider2D : Collider2D
    {
    }

    /// <summary>
    /// What OnCollisionEnter2D receives; the host makes one for the collider that was hit.
    /// </summary>
    public class Collision2D
    {
        public Collision2D(Collider2D collider)
        {
            this.collider = collider;
        }

        public Collider2D collider { get; }
    }

    public class HingeJoint2D : Behaviour
    {
    }

    public class SphereCollider : Behaviour
    {
    }

    public struct ClothSphereColliderPair
    {
        public SphereCollider first;
        public SphereCollider second;

        public ClothSphereColliderPair(SphereCollider a)
        {
            first = a;
            second = null;
        }
    }

    public class Cloth : Behaviour
    {
        public ClothSphereColliderPair[] sphereColliders = new ClothSphereColliderPair[0];

        /// <summary>
        /// No cloth simulation here: there is no motion to clear.
        /// </summary>
        public void ClearTransformMotion()
        {
        }
    }
}
