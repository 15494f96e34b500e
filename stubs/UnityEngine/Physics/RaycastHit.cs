// Stand-in for Unity's RaycastHit: what a raycast hit; default (no hit) has null collider and transform.
namespace UnityEngine
{
    public struct RaycastHit
    {
        private Collider m_Collider;
        private Vector3 m_Point;
        private float m_Distance;

        internal RaycastHit(Collider collider, Vector3 point, float distance)
        {
            m_Collider = collider;
            m_Point = point;
            m_Distance = distance;
        }

        public Collider collider { get { return m_Collider; } }
        public Vector3 point { get { return m_Point; } }
        public float distance { get { return m_Distance; } }

        public Rigidbody rigidbody
        {
            get { return m_Collider != null ? m_Collider.attachedRigidbody : null; }
        }

        // The body's transform for a collider on a rigidbody, else the collider's own.
        public Transform transform
        {
            get
            {
                if (m_Collider == null)
                    return null;
                Rigidbody body = rigidbody;
                return body != null ? body.transform : m_Collider.transform;
            }
        }
    }
}
