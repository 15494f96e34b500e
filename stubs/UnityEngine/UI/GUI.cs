// Stand-in for Unity's GUI.Button, GUILayout.Button and GUILayoutOption: true when the host clicked that label this frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        private static List<string> s_Queued = new List<string>();   // clicks for the next frame
        private static List<string> s_Clicks = new List<string>();   // clicks for this frame's OnGUI pass

        static GUI()
        {
            Engine.OnFrame += NextFrame;
            Engine.OnReset += () => { s_Queued.Clear(); s_Clicks.Clear(); };
        }

        /// <summary>For the host: clicks the GUI button with this label in the next frame's OnGUI pass.</summary>
        public static void QueueClick(string label) { s_Queued.Add(label); }

        public static bool Button(Rect position, string text) { return Pressed(text); }

        internal static bool Pressed(string text)
        {
            return s_Clicks.Remove(text);
        }

        private static void NextFrame()
        {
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
