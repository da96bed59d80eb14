// Stand-in for UnityEngine.Time: the clock that EngineLoop advances by a fixed step each frame (deterministic: real time is frames x step).
namespace UnityEngine
{
    public static class Time
    {
        private static double s_time;
        private static double s_unscaledTime;
        private static double s_fixedTime;
        private static float s_deltaTime;
        private static float s_unscaledDeltaTime;
        private static float s_fixedDeltaTime = 1f / 60f;
        private static float s_timeScale = 1f;
        private static bool s_inFixed;
        private static double s_levelLoadTime;

        public static float time { get { return (float)(s_inFixed ? s_fixedTime : s_time); } }

        internal static double timeAsDouble { get { return s_time; } }

        public static float unscaledTime { get { return (float)s_unscaledTime; } }

        public static float deltaTime { get { return s_inFixed ? s_fixedDeltaTime : s_deltaTime; } }

        public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }

        public static float fixedDeltaTime
        {
            get { return s_fixedDeltaTime; }
            set { s_fixedDeltaTime = value; }
        }

        public static float fixedUnscaledDeltaTime { get { return s_timeScale == 0f ? s_fixedDeltaTime : s_fixedDeltaTime / s_timeScale; } }

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value; }
        }

        public static int frameCount { get; private set; }

        public static float realtimeSinceStartup { get { return (float)s_unscaledTime; } }

        internal static double realtimeSinceStartupAsDouble { get { return s_unscaledTime; } }

        public static float timeSinceLevelLoad { get { return (float)(s_time - s_levelLoadTime); } }

        internal static void LevelLoaded() { s_levelLoadTime = s_time; }

        internal static void BeginFrame(float step)
        {
            frameCount++;
            s_unscaledDeltaTime = step;
            s_unscaledTime += step;
            s_deltaTime = step * s_timeScale;
            s_time += s_deltaTime;
        }

        // Advances fixed time by one fixed step while it stays within the frame's time.
        internal static bool NextFixedStep()
        {
            if (s_fixedDeltaTime <= 0f || s_fixedTime + s_fixedDeltaTime > s_time + 1e-7) return false;
            s_fixedTime += s_fixedDeltaTime;
            s_inFixed = true;
            return true;
        }

        internal static void EndFixed() { s_inFixed = false; }

        internal static void ResetClock()
        {
            s_time = s_unscaledTime = s_fixedTime = s_levelLoadTime = 0;
            s_deltaTime = s_unscaledDeltaTime = 0f;
            // The fixed step is reset to the engine loop's frame step here, not to Unity's default
            // fixed timestep of 0.02 seconds.
            s_fixedDeltaTime = EngineLoop.FrameStep;
            s_timeScale = 1f;
            s_inFixed = false;
            frameCount = 0;
        }
    }
}
