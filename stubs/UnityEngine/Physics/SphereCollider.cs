// Stand-in for Unity's SphereCollider: radius scaled by the largest lossyScale axis.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;

        internal Vector3 WorldCenter
        {
            get { return transform.TransformPoint(center); }
        }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        internal override void WorldBox(out Vector3 worldCenter, out Vector3 extents)
        {
            float r = WorldRadius;
            worldCenter = WorldCenter;
            extents = new Vector3(r, r, r);
        }

        internal override bool RaycastShape(Vector3 origin, Vector3 direction, out float distance)
        {
            distance = 0f;
            Vector3 c = WorldCenter;
            float r = WorldRadius;
            Vector3 m = origin - c;
            float b = Physics.Dot(m, direction);
            float k = Physics.Dot(m, m) - r * r;
            float disc = b * b - k;
            if (k <= 0f || disc < 0f)
                return false;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f)
                return false;
            distance = t;
            return true;
        }
    }
}
