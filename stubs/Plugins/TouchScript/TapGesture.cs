// Stand-in for TouchScript's TouchScript.Gestures.TapGesture.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class TapGesture : Gesture
    {
        const float MaxDuration = 0.5f;
        const float MaxDistance = 10f;

        public event EventHandler<EventArgs> Tapped;

        // A press and release close together in time and place.
        protected override void TouchEnded()
        {
            if (Time.realtimeSinceStartup - StartTime > MaxDuration || MovedSqr() > MaxDistance * MaxDistance)
                return;
            Debug.Log("TouchScript: Tapped " + Where());
            if (Tapped != null)
                Tapped(this, EventArgs.Empty);
        }
    }
}
