// Stand-in for TouchScript's TouchScript.Gestures.PanGesture.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class PanGesture : Transform2DGestureBase
    {
        /// <summary>
        /// A fixed distance in screen pixels, where TouchScript's PanGesture has a settable
        /// movement threshold.
        /// </summary>
        const float Threshold = 5f;

        bool panning;

        public event EventHandler<EventArgs> PanStarted;
        public event EventHandler<EventArgs> Panned;
        public event EventHandler<EventArgs> PanCompleted;

        protected override void TouchBegan()
        {
            panning = false;
        }

        // Starts once the touch has moved past the threshold, then reports each move.
        protected override void TouchMoved()
        {
            if (panning)
            {
                if (Panned != null)
                    Panned(this, EventArgs.Empty);
            }
            else if (MovedSqr() > Threshold * Threshold)
            {
                panning = true;
                Debug.Log("TouchScript: PanStarted " + Where());
                if (PanStarted != null)
                    PanStarted(this, EventArgs.Empty);
            }
        }

        protected override void TouchEnded()
        {
            if (!panning)
                return;
            panning = false;
            Debug.Log("TouchScript: PanCompleted " + Where());
            if (PanCompleted != null)
                PanCompleted(this, EventArgs.Empty);
        }
    }
}
