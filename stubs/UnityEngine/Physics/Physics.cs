// Stand-in for Unity's Physics: gravity, the layer collision matrix, ignored pairs and scene queries.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        private static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);
        public static Vector3 gravity = DefaultGravity;

        // ignoredLayers[i] bit j: layers i and j do not collide.
        private static readonly int[] ignoredLayers = new int[32];
        private static readonly HashSet<long> ignoredPairs = new HashSet<long>();

        static Physics()
        {
            Engine.OnReset += Reset;
            ResetLayerMatrix();
        }

        // World reset: default settings, no ignored pairs, no contacts.
        internal static void Reset()
        {
            gravity = DefaultGravity;
            ResetLayerMatrix();
            ignoredPairs.Clear();
            contacts.Clear();
        }

        // BandageIgnoreAll (9) collides with nothing; Bandages (8) not with Bandages or Player (13).
        private static void ResetLayerMatrix()
        {
            // Unity reads the layer collision matrix from the project's physics settings, while
            // this stub rebuilds it from the fixed ignores below, both at first use and on each
            // world reset.
            for (int i = 0; i < 32; i++)
                ignoredLayers[i] = 0;
            for (int i = 0; i < 32; i++)
                IgnoreLayerCollision(9, i, true);
            IgnoreLayerCollision(8, 8, true);
            IgnoreLayerCollision(8, 13, true);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            // A layer outside 0 to 31 wraps here rather than being rejected with an error as in
            // Unity, so 33 acts as layer 1.
            layer1 &= 31;
            layer2 &= 31;
            if (ignore)
            {
                ignoredLayers[layer1] |= 1 << layer2;
                ignoredLayers[layer2] |= 1 << layer1;
            }
            else
            {
                ignoredLayers[layer1] &= ~(1 << layer2);
                ignoredLayers[layer2] &= ~(1 << layer1);
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return (ignoredLayers[layer1 & 31] & (1 << (layer2 & 31))) != 0;
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null)
                return;
            long key = Key(collider1, collider2);
            if (ignore)
                ignoredPairs.Add(key);
            else
                ignoredPairs.Remove(key);
        }

        // ---- queries (they hit triggers too) ----

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask);
        }

        /// <summary>
        /// Unity's overloads also take a QueryTriggerInteraction argument, but these have none, so
        /// trigger colliders are always hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = Cast(origin, direction, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        // All hits, nearest first.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            // Unity leaves the order of RaycastAll results undefined, while this stub always sorts
            // them nearest first.
            return Cast(ray.origin, ray.direction, maxDistance, layerMask).ToArray();
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            Vector3 d = end - start;
            float length = d.magnitude;
            if (length < 1e-6f)
            {
                hitInfo = new RaycastHit();
                return false;
            }
            return Raycast(start, d / length, out hitInfo, length, layerMask);
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            foreach (Collider c in Engine.SceneComponents<Collider>())
            {
                if (!c.enabled || !InMask(c, layerMask))
                    continue;
                Vector3 n, p;
                if (SphereSeparation(position, radius, c, out n, out p) < 0f)
                    return true;
            }
            return false;
        }

        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            float length = direction.magnitude;
            if (length < 1e-9f)
                return hits;
            direction = direction / length;
            foreach (Collider c in Engine.SceneComponents<Collider>())
            {
                if (!c.enabled || !InMask(c, layerMask))
                    continue;
                float t;
                if (c.RaycastShape(origin, direction, out t) && t <= maxDistance)
                    hits.Add(new RaycastHit(c, origin + direction * t, t));
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        private static bool InMask(Collider c, int layerMask)
        {
            return (layerMask & (1 << (c.gameObject.layer & 31))) != 0;
        }

        // ---- shared helpers ----

        internal static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        private static long Key(Object a, Object b)
        {
            int i = a.GetInstanceID(), j = b.GetInstanceID();
            if (i > j) { int t = i; i = j; j = t; }
            return ((long)i << 32) | (uint)j;
        }
    }
}
