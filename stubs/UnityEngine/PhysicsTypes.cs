// Stand-in for the Unity engine: plain rigid-body physics.
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Impulse,
        Acceleration,
        VelocityChange,
    }

    public class Rigidbody : Component
    {
        internal Vector3 vel;
        private float m_Mass = 1f;
        private bool m_UseGravity = true;
        private bool m_IsKinematic;
        private float m_Drag;

        // Forces gathered between steps (Force and Acceleration modes).
        [NonSerialized] internal Vector3 pendingForce;
        [NonSerialized] internal Vector3 pendingAcceleration;

        public Vector3 velocity { get { return vel; } set { vel = value; } }
        public float mass { get { return m_Mass; } set { m_Mass = value; } }
        /// <summary>
        /// The centre of mass here is a plain stored value that starts at zero and is never worked
        /// out from the colliders, unlike Unity, which computes it from the attached colliders
        /// until it is set by hand.
        /// </summary>
        public Vector3 centerOfMass { get; set; }
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public float drag { get { return m_Drag; } set { m_Drag = value; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    pendingForce += force;
                    break;
                case ForceMode.Acceleration:
                    pendingAcceleration += force;
                    break;
                case ForceMode.Impulse:
                    vel += force / Physics.MassOf(this);
                    break;
                case ForceMode.VelocityChange:
                    vel += force;
                    break;
            }
        }
    }

    public class Collider : Component
    {
        private bool m_IsTrigger;
        private bool m_Enabled = true;
        [NonSerialized] internal int physicsId;

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        // The nearest Rigidbody on this object or an ancestor.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody>();
                    if (rb != null)
                        return rb;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        private Vector3 m_Center;
        private Vector3 m_Size = new Vector3(1f, 1f, 1f);

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
    }

    [Serializable]
    public struct WheelFrictionCurve
    {
        public float stiffness;
    }

    public class WheelCollider : Collider
    {
        private float m_Radius = 0.5f;
        private float m_MotorTorque;
        private float m_BrakeTorque;
        private float m_SteerAngle;
        private WheelFrictionCurve m_Sideways = new WheelFrictionCurve { stiffness = 1f };
        [NonSerialized] internal bool grounded;

        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        public float motorTorque { get { return m_MotorTorque; } set { m_MotorTorque = value; } }
        public float brakeTorque { get { return m_BrakeTorque; } set { m_BrakeTorque = value; } }
        // Degrees about the body's up axis.
        public float steerAngle { get { return m_SteerAngle; } set { m_SteerAngle = value; } }
        public WheelFrictionCurve sidewaysFriction { get { return m_Sideways; } set { m_Sideways = value; } }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    // Describes the other side of a contact.
    public class Collision
    {
        // The other side's Rigidbody object if it has one, else its collider's object.
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject != null ? gameObject.transform : null; } }
        // The impulse this side received to resolve the contact.
        public Vector3 impulse { get; internal set; }
        // Other side's velocity minus this side's, before the contact was resolved.
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }
}
