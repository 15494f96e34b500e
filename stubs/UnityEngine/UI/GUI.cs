// Stand-in for Unity's GUI.Button, GUILayout.Button and GUILayoutOption: true when the host clicked that label this frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        private static List<string> s_Queued = new List<string>();   // clicks for the next frame
        private static List<string> s_Clicks = new List<string>();   // clicks for this frame's OnGUI pass
        private static List<string> s_Drawn = new List<string>();
        private static List<string> s_DrawnLastFrame = new List<string>();

        static GUI()
        {
            Engine.OnFrame += NextFrame;
            Engine.OnReset += () => { s_Queued.Clear(); s_Clicks.Clear(); s_Drawn.Clear(); s_DrawnLastFrame.Clear(); };
        }

        /// <summary>For the host: clicks the GUI button with this label in the next frame's OnGUI pass.</summary>
        public static void QueueClick(string label) { s_Queued.Add(label); }

        /// <summary>For the host: the labels of the GUI buttons drawn in the last full frame.</summary>
        public static IList<string> LabelsDrawnLastFrame { get { return s_DrawnLastFrame.AsReadOnly(); } }

        public static bool Button(Rect position, string text) { return Pressed(text); }

        internal static bool Pressed(string text)
        {
            s_Drawn.Add(text);
            return s_Clicks.Remove(text);
        }

        private static void NextFrame()
        {
            s_DrawnLastFrame = s_Drawn;
            s_Drawn = new List<string>();
            s_Clicks = s_Queued;
            s_Queued = new List<string>();
        }
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }
    }

    public sealed class GUILayoutOption
    {
        internal readonly string type;
        internal readonly float value;

        internal GUILayoutOption(string type, float value) { this.type = type; this.value = value; }
    }
}
