// Stand-in for Unity's Time: simulated, stepped by the host; deltaTime is scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; private set; }
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float realDelta)
        {
            frameCount++;
            unscaledDeltaTime = realDelta;
            realtimeSinceStartup += realDelta;
            deltaTime = realDelta * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }

        internal static void LevelLoaded() { timeSinceLevelLoad = 0f; }

        internal static void ResetClock()
        {
            time = 0f; deltaTime = 0f; unscaledDeltaTime = 0f; realtimeSinceStartup = 0f;
            timeSinceLevelLoad = 0f; frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f;
        }
    }
}
