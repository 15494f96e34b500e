// Stand-in for Unity's HingeJoint: pins this body's anchor to the connected point (free rotation is not modelled).
namespace UnityEngine
{
    public class HingeJoint : Joint
    {
        public bool useSpring;

        // Moves the bodies (by inverse mass) so the anchors coincide and gives them one common velocity;
        // a static or kinematic side holds still.
        internal void Pin()
        {
            Rigidbody body = Body;
            Vector3 target;
            Rigidbody other;
            if (body == null || !ConnectedPoint(out target, out other))
                return;
            float wa = body.IsDynamic ? 1f / body.mass : 0f;
            float wb = other != null && other.IsDynamic ? 1f / other.mass : 0f;
            if (wa + wb == 0f)
                return;
            Vector3 error = target - WorldAnchor;
            Vector3 common = Vector3.zero;
            if (wa > 0f && wb > 0f)
                common = (body.velocity * body.mass + other.velocity * other.mass) / (body.mass + other.mass);
            if (wa > 0f)
            {
                body.position = body.position + error * (wa / (wa + wb));
                body.velocity = common;
            }
            if (wb > 0f)
            {
                other.position = other.position - error * (wb / (wa + wb));
                other.velocity = common;
            }
        }
    }
}
