// Stand-in for Unity's Collision: what OnCollisionEnter/Exit receive, describing the other collider.
namespace UnityEngine
{
    public class Collision
    {
        private readonly Collider m_Collider;
        private readonly Rigidbody m_Rigidbody;
        private readonly ContactPoint[] m_Contacts;

        internal Collision(Collider other, Rigidbody otherBody, ContactPoint[] contacts)
        {
            m_Collider = other;
            m_Rigidbody = otherBody;
            m_Contacts = contacts;
        }

        public Rigidbody rigidbody { get { return m_Rigidbody; } }
        public ContactPoint[] contacts { get { return m_Contacts; } }

        // As in Unity: the other rigidbody's object when it has one, else the other collider's.
        public GameObject gameObject
        {
            get { return m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider.gameObject; }
        }

        public Transform transform
        {
            get { return m_Rigidbody != null ? m_Rigidbody.transform : m_Collider.transform; }
        }
    }
}
