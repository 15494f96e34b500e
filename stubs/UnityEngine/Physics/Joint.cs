// Stand-in for Unity's Joint: links this object's Rigidbody to a connected body, or to a world point when there is none.
namespace UnityEngine
{
    public class Joint : Component
    {
        private Rigidbody m_ConnectedBody;
        public Vector3 anchor;                    // in this body's local space
        public Vector3 connectedAnchor;           // in the connected body's local space, or world space without one
        public bool autoConfigureConnectedAnchor = true;
        public Vector3 axis = new Vector3(1f, 0f, 0f);
        public bool enableCollision;              // false: the two bodies do not collide

        [System.NonSerialized] private bool m_Configured;

        public Rigidbody connectedBody
        {
            get { return m_ConnectedBody; }
            set { m_ConnectedBody = value; m_Configured = false; }
        }

        internal Rigidbody Body
        {
            get { return GetComponent<Rigidbody>(); }
        }

        internal Vector3 WorldAnchor
        {
            get { return transform.TransformPoint(anchor); }
        }

        // With auto-configure, the connected anchor is where this anchor is when the joint first runs
        // (or after the connected body changes).
        internal void AutoConfigure()
        {
            if (m_Configured)
                return;
            m_Configured = true;
            if (!autoConfigureConnectedAnchor)
                return;
            Vector3 p = WorldAnchor;
            connectedAnchor = m_ConnectedBody != null ? m_ConnectedBody.transform.InverseTransformPoint(p) : p;
        }

        // The connected point in world space; false while a connected body is destroyed or inactive.
        internal bool ConnectedPoint(out Vector3 point, out Rigidbody body)
        {
            body = m_ConnectedBody;
            point = connectedAnchor;
            if ((object)body == null)
                return true;
            if (body == null || !body.gameObject.activeInHierarchy)
                return false;
            point = body.transform.TransformPoint(connectedAnchor);
            return true;
        }
    }
}
