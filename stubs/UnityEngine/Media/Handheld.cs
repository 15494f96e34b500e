// Stand-in for Unity's Handheld activity indicator and AndroidActivityIndicatorStyle: state recorded, one line printed per call.
using System;

namespace UnityEngine
{
    public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

    public static class Handheld
    {
        public static AndroidActivityIndicatorStyle activityIndicatorStyle { get; private set; } = AndroidActivityIndicatorStyle.DontShow;
        public static bool activityIndicatorShown { get; private set; }

        static Handheld()
        {
            Engine.OnReset += () => { activityIndicatorStyle = AndroidActivityIndicatorStyle.DontShow; activityIndicatorShown = false; };
        }

        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style)
        {
            activityIndicatorStyle = style;
            Print("SetActivityIndicatorStyle(" + style + ")");
        }

        public static void StartActivityIndicator()
        {
            activityIndicatorShown = activityIndicatorStyle != AndroidActivityIndicatorStyle.DontShow;
            Print("StartActivityIndicator (" + (activityIndicatorShown ? "shown" : "style DontShow: not shown") + ")");
        }

        public static void StopActivityIndicator()
        {
            activityIndicatorShown = false;
            Print("StopActivityIndicator");
        }

        private static void Print(string text)
        {
            Console.WriteLine("[" + Time.time.ToString("0.00").PadLeft(7) + "] Handheld: " + text);
        }
    }
}
