// Stand-in for Unity's Rigidbody: a body that Physics.Simulate moves each fixed step unless it is kinematic.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        private float m_Mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public Vector3 centerOfMass;

        // Runtime state (not copied by Instantiate); forces and moves wait for the next step.
        [System.NonSerialized] private Vector3 m_Velocity;
        [System.NonSerialized] private Vector3 m_AngularVelocity;
        [System.NonSerialized] private Vector3 m_Acceleration;
        [System.NonSerialized] private Vector3 m_AngularAcceleration;
        [System.NonSerialized] private bool m_HasMove;
        [System.NonSerialized] private Vector3 m_MovePosition;
        [System.NonSerialized] private bool m_HasTurn;
        [System.NonSerialized] private Quaternion m_MoveRotation;
        [System.NonSerialized] private bool m_Sleeping;

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; m_Sleeping = false; }
        }

        public Vector3 angularVelocity
        {
            get { return m_AngularVelocity; }
            set { m_AngularVelocity = value; m_Sleeping = false; }
        }

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = Mathf.Max(value, 1e-7f); }
        }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic)
                return;
            m_Sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: m_Acceleration += force / m_Mass; break;
                case ForceMode.Acceleration: m_Acceleration += force; break;
                case ForceMode.Impulse: m_Velocity += force / m_Mass; break;
                case ForceMode.VelocityChange: m_Velocity += force; break;
            }
        }

        // Plain rotation: the inertia is taken as the mass about every axis.
        public void AddTorque(Vector3 torque)
        {
            AddTorque(torque, ForceMode.Force);
        }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (isKinematic)
                return;
            m_Sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: m_AngularAcceleration += torque / m_Mass; break;
                case ForceMode.Acceleration: m_AngularAcceleration += torque; break;
                case ForceMode.Impulse: m_AngularVelocity += torque / m_Mass; break;
                case ForceMode.VelocityChange: m_AngularVelocity += torque; break;
            }
        }

        /// <summary>
        /// Only this overload exists here; Unity also has AddRelativeTorque(Vector3), which uses
        /// ForceMode.Force.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            AddTorque(transform.rotation * torque, mode);
        }

        // A force along the line from the (lowered) explosion centre, falling off linearly to 0 at the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 from = explosionPosition - new Vector3(0f, upwardsModifier, 0f);
            Vector3 dir = position - from;
            float dist = dir.magnitude;
            if (explosionRadius > 0f && dist > explosionRadius)
                return;
            float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            dir = dist > 1e-6f ? dir / dist : Vector3.up;
            AddForce(dir * (explosionForce * scale), mode);
        }

        // Applied at the next physics step; position reads the old value until then.
        public void MovePosition(Vector3 position)
        {
            m_HasMove = true;
            m_MovePosition = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            m_HasTurn = true;
            m_MoveRotation = rot;
        }

        public void Sleep()
        {
            m_Sleeping = true;
            m_Velocity = Vector3.zero;
            m_AngularVelocity = Vector3.zero;
        }

        public void WakeUp()
        {
            m_Sleeping = false;
        }

        // Moved by the simulation (and by contacts and joints).
        internal bool IsDynamic
        {
            get { return !isKinematic; }
        }

        // A joint's spring force, applied over the next integration.
        internal void AddJointForce(Vector3 force)
        {
            if (isKinematic)
                return;
            m_Sleeping = false;
            m_Acceleration += force / m_Mass;
        }

        internal void ApplyMoves()
        {
            if (m_HasMove)
                transform.position = m_MovePosition;
            if (m_HasTurn)
                transform.rotation = m_MoveRotation;
            m_HasMove = false;
            m_HasTurn = false;
        }

        // Semi-implicit Euler: gravity and forces change the velocity, drag damps it, then the body moves.
        internal void Integrate(float dt)
        {
            Vector3 acc = m_Acceleration;
            Vector3 angAcc = m_AngularAcceleration;
            m_Acceleration = Vector3.zero;
            m_AngularAcceleration = Vector3.zero;
            // A body sleeps only after Sleep() is called. Unity, unlike this stub, also puts slow
            // bodies to sleep by itself, so here a resting body keeps integrating until Sleep.
            if (isKinematic || m_Sleeping)
                return;

            if (useGravity)
                acc += Physics.gravity;
            m_Velocity = (m_Velocity + acc * dt) * (1f / (1f + Mathf.Max(drag, 0f) * dt));
            m_AngularVelocity = (m_AngularVelocity + angAcc * dt) * (1f / (1f + Mathf.Max(angularDrag, 0f) * dt));

            transform.position = transform.position + m_Velocity * dt;
            float speed = m_AngularVelocity.magnitude;
            if (speed > 1e-6f)
                transform.rotation = Quaternion.AngleAxis(speed * dt * 57.29578f, m_AngularVelocity / speed) * transform.rotation;
        }
    }
}
