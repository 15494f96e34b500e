// Stand-in for Unity's Handheld activity indicator and AndroidActivityIndicatorStyle: state recorded, one line printed per call.
namespace UnityEngine
{
    public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0 }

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
            Debug.Print("Handheld: SetActivityIndicatorStyle(" + style + ")");
        }

        public static void StartActivityIndicator()
        {
            activityIndicatorShown = activityIndicatorStyle != AndroidActivityIndicatorStyle.DontShow;
            Debug.Print("Handheld: StartActivityIndicator (" + (activityIndicatorShown ? "shown" : "style DontShow: not shown") + ")");
        }

        public static void StopActivityIndicator()
        {
            activityIndicatorShown = false;
            Debug.Print("Handheld: StopActivityIndicator");
        }
    }
}
