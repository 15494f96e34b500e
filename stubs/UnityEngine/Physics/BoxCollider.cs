// Stand-in for Unity's BoxCollider: treated as the world axis-aligned box enclosing the scaled, rotated box.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1f, 1f, 1f);
        public Vector3 center;

        internal Vector3 WorldCenter
        {
            get { return transform.TransformPoint(center); }
        }

        // Half-size of the enclosing world box.
        internal Vector3 WorldExtents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Quaternion r = transform.rotation;
                Vector3 ax = r * new Vector3(size.x * s.x * 0.5f, 0f, 0f);
                Vector3 ay = r * new Vector3(0f, size.y * s.y * 0.5f, 0f);
                Vector3 az = r * new Vector3(0f, 0f, size.z * s.z * 0.5f);
                return new Vector3(
                    Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                    Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                    Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            }
        }

        internal override void WorldBox(out Vector3 worldCenter, out Vector3 extents)
        {
            worldCenter = WorldCenter;
            extents = WorldExtents;
        }

        // Slab test against the world box.
        internal override bool RaycastShape(Vector3 origin, Vector3 direction, out float distance)
        {
            distance = 0f;
            Vector3 c = WorldCenter;
            Vector3 e = WorldExtents;
            float[] o = { origin.x - c.x, origin.y - c.y, origin.z - c.z };
            float[] d = { direction.x, direction.y, direction.z };
            float[] h = { e.x, e.y, e.z };
            if (Mathf.Abs(o[0]) <= h[0] && Mathf.Abs(o[1]) <= h[1] && Mathf.Abs(o[2]) <= h[2])
                return false;
            // Because the box tested is the enclosing one, a rotated box can report hits near its
            // corners where Unity, testing the real box, misses.
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (Mathf.Abs(o[i]) > h[i])
                        return false;
                    continue;
                }
                float t1 = (-h[i] - o[i]) / d[i];
                float t2 = (h[i] - o[i]) / d[i];
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tMin) { tMin = t1; axis = i; }
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax)
                    return false;
            }
            if (axis < 0 || tMin < 0f)
                return false;
            distance = tMin;
            return true;
        }
    }
}
