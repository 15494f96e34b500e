// Stand-in for TouchScript's TouchScript.Gestures.Gesture: one mouse touch, routed by a raycast.
using UnityEngine;

namespace TouchScript.Gestures
{
    public class Gesture : MonoBehaviour
    {
        bool touching;
        Vector2 lastPosition;

        protected Vector2 StartPosition { get; private set; }
        protected float StartTime { get; private set; }

        // The current touch; NaN, NaN when this gesture has no touch.
        public Vector2 ScreenPosition
        {
            get { return touching ? lastPosition : new Vector2(float.NaN, float.NaN); }
        }

        protected void Update()
        {
            Vector2 mouse = Input.mousePosition;
            if (!touching && Input.GetMouseButtonDown(0) && TouchIsOurs(mouse))
            {
                touching = true;
                StartPosition = lastPosition = mouse;
                StartTime = Time.realtimeSinceStartup;
                TouchBegan();
            }
            if (!touching)
                return;
            if ((mouse - lastPosition).sqrMagnitude > 0f)
            {
                lastPosition = mouse;
                TouchMoved();
            }
            if (Input.GetMouseButtonUp(0))
            {
                TouchEnded();
                touching = false;
            }
        }

        // A disabled gesture drops its touch without ending it.
        protected void OnDisable()
        {
            touching = false;
        }

        // The touch goes to the gestures of the nearest object hit under Camera.main among those
        // tagged Player or LevelAreas (the touch layers).
        bool TouchIsOurs(Vector2 mouse)
        {
            Camera camera = Camera.main;
            if (camera == null)
                return false;
            Ray ray = camera.ScreenPointToRay(mouse);
            GameObject nearest = null;
            float nearestDistance = float.MaxValue;
            foreach (RaycastHit hit in Physics.RaycastAll(ray))
            {
                GameObject hitObject = hit.collider.gameObject;
                float distance = Vector3.Distance(ray.origin, hit.point);
                if ((hitObject.CompareTag("Player") || hitObject.CompareTag("LevelAreas")) && distance < nearestDistance)
                {
                    nearest = hitObject;
                    nearestDistance = distance;
                }
            }
            return nearest == gameObject;
        }

        // Squared screen distance of the touch from where it started.
        protected float MovedSqr()
        {
            return (ScreenPosition - StartPosition).sqrMagnitude;
        }

        protected string Where()
        {
            return name + " at (" + lastPosition.x + ", " + lastPosition.y + ")";
        }

        protected virtual void TouchBegan() { }
        protected virtual void TouchMoved() { }
        protected virtual void TouchEnded() { }
    }

    public abstract class Transform2DGestureBase : Gesture
    {
    }
}
