// Stand-in for Unity's SpringJoint: a spring that pulls the anchors together when farther apart than maxDistance
// (and apart when closer than minDistance), acting on both bodies.
namespace UnityEngine
{
    public class SpringJoint : Joint
    {
        public float spring = 2f;
        public float damper = 0.2f;
        public float minDistance;
        public float maxDistance;

        internal void ApplySpring()
        {
            Rigidbody body = Body;
            Vector3 target;
            Rigidbody other;
            if (body == null || !ConnectedPoint(out target, out other))
                return;
            Vector3 d = target - WorldAnchor;
            float dist = d.magnitude;
            float stretch = dist > maxDistance ? dist - maxDistance : dist < minDistance ? dist - minDistance : 0f;
            if (stretch == 0f || dist < 1e-6f)
                return;
            Vector3 n = d / dist;
            Vector3 otherVelocity = other != null ? other.velocity : Vector3.zero;
            float opening = Physics.Dot(otherVelocity - body.velocity, n);
            Vector3 force = n * (spring * stretch + damper * opening);
            body.AddJointForce(force);
            if (other != null)
                other.AddJointForce(force * -1f);
        }
    }
}
