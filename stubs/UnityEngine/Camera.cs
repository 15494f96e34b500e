// Stand-in for Unity's Camera: screen/world conversions from its transform and the Screen size.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;

        public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                    foreach (Camera cam in go.GetComponents<Camera>())
                        if (cam.enabled) return cam;
                return null;
            }
        }

        // Half the view's height and width at a depth along the camera's forward.
        void HalfSize(float depth, out float halfWidth, out float halfHeight)
        {
            halfHeight = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth;
            halfWidth = halfHeight * aspect;
        }

        // screen: x, y in pixels from the bottom left; z the depth from the camera in world units.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float hw, hh;
            HalfSize(position.z, out hw, out hh);
            float nx = Screen.width > 0 ? position.x / Screen.width * 2f - 1f : 0f;
            float ny = Screen.height > 0 ? position.y / Screen.height * 2f - 1f : 0f;
            Vector3 local = new Vector3(nx * hw, ny * hh, position.z);
            return transform.position + transform.rotation * local;
        }

        // Returns x, y in pixels and z the depth along the camera's forward.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hw, hh;
            HalfSize(local.z, out hw, out hh);
            float sx = (local.x / hw + 1f) * 0.5f * Screen.width;
            float sy = (local.y / hh + 1f) * 0.5f * Screen.height;
            return new Vector3(sx, sy, local.z);
        }

        // A ray from the near clip plane through the screen point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 direction = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
            return new Ray(origin, direction);
        }
    }
}
