// Stand-in for Unity's Collider: the base of the shapes Physics tests for contacts and raycasts.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // World-space axis-aligned bounds.
        public Bounds bounds
        {
            get
            {
                Vector3 center, extents;
                WorldBox(out center, out extents);
                return new Bounds(center, extents * 2f);
            }
        }

        internal virtual void WorldBox(out Vector3 center, out Vector3 extents)
        {
            center = transform.position;
            extents = Vector3.zero;
        }

        // The nearest Rigidbody on this object or its parents (compound colliders belong to that body).
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                        return body;
                }
                return null;
            }
        }

        // Distance along a unit-length ray to the surface; a ray starting inside does not hit.
        internal virtual bool RaycastShape(Vector3 origin, Vector3 direction, out float distance)
        {
            distance = 0f;
            return false;
        }
    }
}
