// Stand-in for Unity's ContactPoint: one point of a collision.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's ContactPoint, this one carries no normal, separation or thisCollider.
    /// </summary>
    public struct ContactPoint
    {
        private Vector3 m_Point;
        private Collider m_OtherCollider;

        internal ContactPoint(Vector3 point, Collider otherCollider)
        {
            m_Point = point;
            m_OtherCollider = otherCollider;
        }

        public Vector3 point { get { return m_Point; } }
        public Collider otherCollider { get { return m_OtherCollider; } }
    }
}
