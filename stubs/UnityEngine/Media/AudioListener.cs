// Stand-in for Unity's AudioListener: the global volume and pause flags (no sound output).
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
        private static float s_Volume = 1f;
        private static bool s_Pause;

        static AudioListener()
        {
            Engine.OnReset += () => { s_Volume = 1f; s_Pause = false; };
        }

        public static float volume { get { return s_Volume; } set { s_Volume = value; } }
        public static bool pause { get { return s_Pause; } set { s_Pause = value; } }
    }
}
