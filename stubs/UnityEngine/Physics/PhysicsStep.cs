// Stand-in for Unity's physics step: Physics.Simulate moves bodies, applies joints, and reports and resolves contacts.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Physics
    {
        // A touching pair stays in contact while its gap is below this, so resting bodies do not flicker.
        private const float ContactSkin = 0.05f;

        private class Contact
        {
            public Collider a, b;
            public Rigidbody bodyA, bodyB;
            public bool trigger;
            public Vector3 point;
        }

        private struct Entry
        {
            public Collider collider;
            public Rigidbody body;
            public Vector3 center, extents;
        }

        // Current contacts by collider pair; bodies joined by a joint without enableCollision (this step).
        private static readonly Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();
        private static readonly HashSet<long> jointPairs = new HashSet<long>();

        // One fixed step, called by the engine loop after FixedUpdate.
        internal static void Simulate(float dt)
        {
            var bodies = new List<Rigidbody>(Engine.SceneComponents<Rigidbody>());
            var springs = new List<SpringJoint>(Engine.SceneComponents<SpringJoint>());
            var hinges = new List<HingeJoint>(Engine.SceneComponents<HingeJoint>());
            jointPairs.Clear();
            foreach (SpringJoint j in springs)
                PrepareJoint(j);
            foreach (HingeJoint j in hinges)
                PrepareJoint(j);
            foreach (Rigidbody b in bodies)
                b.ApplyMoves();
            foreach (SpringJoint j in springs)
                j.ApplySpring();
            foreach (Rigidbody b in bodies)
                b.Integrate(dt);
            foreach (HingeJoint j in hinges)
                j.Pin();
            UpdateContacts();
        }

        private static void PrepareJoint(Joint joint)
        {
            joint.AutoConfigure();
            Rigidbody body = joint.Body;
            Rigidbody other = joint.connectedBody;
            if (!joint.enableCollision && body != null && other != null)
                jointPairs.Add(Key(body, other));
        }

        // Finds the overlapping pairs, sends Exit then Enter messages, then pushes solid overlaps apart.
        // Messages go out before the push, so handlers read the velocities the bodies hit with.
        private static void UpdateContacts()
        {
            var entries = new List<Entry>();
            foreach (Collider c in Engine.SceneComponents<Collider>())
            {
                if (!c.enabled)
                    continue;
                var e = new Entry { collider = c, body = c.attachedRigidbody };
                c.WorldBox(out e.center, out e.extents);
                entries.Add(e);
            }

            var now = new Dictionary<long, Contact>();
            var enters = new List<Contact>();
            for (int i = 0; i < entries.Count; i++)
            {
                for (int j = i + 1; j < entries.Count; j++)
                {
                    Entry a = entries[i], b = entries[j];
                    if (!BoxesNear(a, b) || !MayTouch(a.collider, a.body, b.collider, b.body))
                        continue;
                    Vector3 normal, point;
                    float gap = Separation(a.collider, b.collider, out normal, out point);
                    long key = Key(a.collider, b.collider);
                    Contact old;
                    bool had = contacts.TryGetValue(key, out old);
                    if (gap >= 0f && !(had && gap < ContactSkin))
                        continue;
                    if (had)
                    {
                        now[key] = old;
                        continue;
                    }
                    var contact = new Contact
                    {
                        a = a.collider, b = b.collider, bodyA = a.body, bodyB = b.body,
                        trigger = a.collider.isTrigger || b.collider.isTrigger,
                        point = point
                    };
                    now[key] = contact;
                    enters.Add(contact);
                }
            }

            // Pairs that stopped touching; a destroyed, disabled or deactivated side ends silently.
            var exits = new List<Contact>();
            foreach (KeyValuePair<long, Contact> kv in contacts)
            {
                if (!now.ContainsKey(kv.Key) && Live(kv.Value.a) && Live(kv.Value.b))
                    exits.Add(kv.Value);
            }
            contacts.Clear();
            foreach (KeyValuePair<long, Contact> kv in now)
                contacts[kv.Key] = kv.Value;

            // Unity also sends OnCollisionStay and OnTriggerStay on every step that a pair stays
            // in contact. This stub sends only Exit and Enter messages, so a pair that is already
            // touching gets no message until it separates.
            foreach (Contact c in exits)
                SendExit(c);
            foreach (Contact c in enters)
                SendEnter(c);
            foreach (Contact c in new List<Contact>(contacts.Values))
            {
                if (!c.trigger)
                    Resolve(c.a, c.b);
            }
        }

        private static bool BoxesNear(Entry a, Entry b)
        {
            return Mathf.Abs(a.center.x - b.center.x) < a.extents.x + b.extents.x + ContactSkin
                && Mathf.Abs(a.center.y - b.center.y) < a.extents.y + b.extents.y + ContactSkin
                && Mathf.Abs(a.center.z - b.center.z) < a.extents.z + b.extents.z + ContactSkin;
        }

        // Unity's rules: some rigidbody involved (a non-kinematic one for solid contacts), not on one body,
        // layers collide, the pair is not ignored and not joined by a joint without enableCollision.
        private static bool MayTouch(Collider a, Rigidbody bodyA, Collider b, Rigidbody bodyB)
        {
            if (bodyA == null && bodyB == null)
                return false;
            if (ReferenceEquals(bodyA, bodyB))
                return false;
            if (!a.isTrigger && !b.isTrigger && !Dynamic(bodyA) && !Dynamic(bodyB))
                return false;
            if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer))
                return false;
            if (ignoredPairs.Contains(Key(a, b)))
                return false;
            return bodyA == null || bodyB == null || !jointPairs.Contains(Key(bodyA, bodyB));
        }

        private static bool Dynamic(Rigidbody body)
        {
            return body != null && body.IsDynamic;
        }

        private static bool Live(Collider c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        private static void SendEnter(Contact c)
        {
            // A collider disabled by an earlier message of this step gets no more (e.g. a compound body's second collider).
            if (!Live(c.a) || !Live(c.b))
                return;
            if (c.trigger)
            {
                Send(c.a, c.bodyA, "OnTriggerEnter", c.b);
                Send(c.b, c.bodyB, "OnTriggerEnter", c.a);
                return;
            }
            // Each Collision gets a single contact point at the pair's shared point, whereas Unity
            // can report several points for one collision.
            var toA = new Collision(c.b, c.bodyB, new[] { new ContactPoint(c.point, c.b) });
            var toB = new Collision(c.a, c.bodyA, new[] { new ContactPoint(c.point, c.a) });
            Send(c.a, c.bodyA, "OnCollisionEnter", toA);
            Send(c.b, c.bodyB, "OnCollisionEnter", toB);
        }

        private static void SendExit(Contact c)
        {
            if (c.trigger)
            {
                Send(c.a, c.bodyA, "OnTriggerExit", c.b);
                Send(c.b, c.bodyB, "OnTriggerExit", c.a);
                return;
            }
            Send(c.a, c.bodyA, "OnCollisionExit", new Collision(c.b, c.bodyB, new ContactPoint[0]));
            Send(c.b, c.bodyB, "OnCollisionExit", new Collision(c.a, c.bodyA, new ContactPoint[0]));
        }

        // To the collider's object and, if different, its rigidbody's object.
        private static void Send(Collider self, Rigidbody body, string message, object arg)
        {
            if (self == null)
                return;
            GameObject go = self.gameObject;
            if (go.activeInHierarchy)
                go.SendMsg(message, arg);
            if (body != null && body.gameObject != go && body.gameObject.activeInHierarchy)
                body.gameObject.SendMsg(message, arg);
        }

        // Moves dynamic bodies out of a solid overlap (by inverse mass; static and kinematic sides hold)
        // and removes the velocity that closes the gap. No bounce.
        private static void Resolve(Collider a, Collider b)
        {
            if (!Live(a) || !Live(b) || a.isTrigger || b.isTrigger)
                return;
            Rigidbody bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
            if (!MayTouch(a, bodyA, b, bodyB))
                return;
            float wa = Dynamic(bodyA) ? 1f / bodyA.mass : 0f;
            float wb = Dynamic(bodyB) ? 1f / bodyB.mass : 0f;
            Vector3 n, p;
            float gap = Separation(a, b, out n, out p);
            if (gap >= 0f || wa + wb == 0f)
                return;
            float w = wa + wb;
            if (wa > 0f)
                bodyA.position = bodyA.position + n * (-gap * wa / w);
            if (wb > 0f)
                bodyB.position = bodyB.position - n * (-gap * wb / w);
            Vector3 va = wa > 0f ? bodyA.velocity : Vector3.zero;
            Vector3 vb = wb > 0f ? bodyB.velocity : Vector3.zero;
            // Only the velocity along the normal changes, so sliding speed is kept in full with no
            // friction, unlike Unity, where physic materials set friction and bounciness.
            float closing = Dot(va - vb, n);
            if (closing >= 0f)
                return;
            float impulse = -closing / w;
            if (wa > 0f)
                bodyA.velocity = va + n * (impulse * wa);
            if (wb > 0f)
                bodyB.velocity = vb - n * (impulse * wb);
        }

        // ---- shapes: gap between two colliders (negative = overlap depth), the normal from b toward a,
        // and a contact point ----

        private static float Separation(Collider a, Collider b, out Vector3 normal, out Vector3 point)
        {
            var sphereA = a as SphereCollider;
            if (sphereA != null)
                return SphereSeparation(sphereA.WorldCenter, sphereA.WorldRadius, b, out normal, out point);
            var boxA = a as BoxCollider;
            var sphereB = b as SphereCollider;
            if (boxA != null && sphereB != null)
            {
                float gap = SphereSeparation(sphereB.WorldCenter, sphereB.WorldRadius, a, out normal, out point);
                normal = normal * -1f;
                return gap;
            }
            var boxB = b as BoxCollider;
            if (boxA != null && boxB != null)
                return BoxSeparation(boxA.WorldCenter, boxA.WorldExtents, boxB.WorldCenter, boxB.WorldExtents, out normal, out point);
            // A pair other than sphere–sphere, sphere–box or box–box reports an infinite gap here,
            // so it never touches, whereas Unity also tests other shapes such as capsules.
            normal = Vector3.up;
            point = a.transform.position;
            return float.PositiveInfinity;
        }

        // A sphere against collider c; the normal points from c toward the sphere.
        private static float SphereSeparation(Vector3 center, float radius, Collider c, out Vector3 normal, out Vector3 point)
        {
            var sphere = c as SphereCollider;
            if (sphere != null)
            {
                Vector3 other = sphere.WorldCenter;
                float otherRadius = sphere.WorldRadius;
                Vector3 d = center - other;
                float dist = d.magnitude;
                normal = dist > 1e-6f ? d / dist : Vector3.up;
                point = other + normal * otherRadius;
                return dist - radius - otherRadius;
            }
            var box = c as BoxCollider;
            if (box != null)
                return SphereBoxSeparation(center, radius, box.WorldCenter, box.WorldExtents, out normal, out point);
            normal = Vector3.up;
            point = center;
            return float.PositiveInfinity;
        }

        private static float SphereBoxSeparation(Vector3 center, float radius, Vector3 boxCenter, Vector3 e, out Vector3 normal, out Vector3 point)
        {
            Vector3 d = center - boxCenter;
            // The clamp works on the world axes, so the box is treated as axis-aligned, unlike
            // Unity, which uses the box's rotation.
            var q = new Vector3(Mathf.Clamp(d.x, -e.x, e.x), Mathf.Clamp(d.y, -e.y, e.y), Mathf.Clamp(d.z, -e.z, e.z));
            Vector3 diff = d - q;
            float dist = diff.magnitude;
            if (dist > 1e-6f)
            {
                normal = diff / dist;
                point = boxCenter + q;
                return dist - radius;
            }
            // The centre is inside the box: leave through the nearest face.
            float px = e.x - Mathf.Abs(d.x), py = e.y - Mathf.Abs(d.y), pz = e.z - Mathf.Abs(d.z);
            float depth;
            if (px <= py && px <= pz)
            {
                normal = new Vector3(Sign(d.x), 0f, 0f);
                q = new Vector3(Sign(d.x) * e.x, d.y, d.z);
                depth = px;
            }
            else if (py <= pz)
            {
                normal = new Vector3(0f, Sign(d.y), 0f);
                q = new Vector3(d.x, Sign(d.y) * e.y, d.z);
                depth = py;
            }
            else
            {
                normal = new Vector3(0f, 0f, Sign(d.z));
                q = new Vector3(d.x, d.y, Sign(d.z) * e.z);
                depth = pz;
            }
            point = boxCenter + q;
            return -(depth + radius);
        }

        // Along the axis of least overlap (or, when apart, of the largest gap).
        private static float BoxSeparation(Vector3 ca, Vector3 ea, Vector3 cb, Vector3 eb, out Vector3 normal, out Vector3 point)
        {
            // Both boxes are compared on the world axes only, since the normal can only be ±x, ±y
            // or ±z. Unity instead collides rotated boxes according to their orientation.
            Vector3 d = ca - cb;
            float ox = ea.x + eb.x - Mathf.Abs(d.x);
            float oy = ea.y + eb.y - Mathf.Abs(d.y);
            float oz = ea.z + eb.z - Mathf.Abs(d.z);
            float overlap;
            if (ox <= oy && ox <= oz)
            {
                normal = new Vector3(Sign(d.x), 0f, 0f);
                overlap = ox;
            }
            else if (oy <= oz)
            {
                normal = new Vector3(0f, Sign(d.y), 0f);
                overlap = oy;
            }
            else
            {
                normal = new Vector3(0f, 0f, Sign(d.z));
                overlap = oz;
            }
            point = new Vector3(Middle(ca.x, ea.x, cb.x, eb.x), Middle(ca.y, ea.y, cb.y, eb.y), Middle(ca.z, ea.z, cb.z, eb.z));
            return -overlap;
        }

        // Middle of the shared span of two intervals on one axis.
        private static float Middle(float ca, float ea, float cb, float eb)
        {
            return (Mathf.Max(ca - ea, cb - eb) + Mathf.Min(ca + ea, cb + eb)) * 0.5f;
        }

        private static float Sign(float f)
        {
            return f >= 0f ? 1f : -1f;
        }
    }
}
