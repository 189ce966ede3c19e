// Stand-in for UnityEngine.Time (Unity engine): frame timing, advanced by Engine.RunFrame with a fixed step.
namespace UnityEngine
{
    /// <summary>Frame timing. Each frame lasts Engine.FrameStep seconds of unscaled time, times timeScale for the scaled values.</summary>
    public static class Time
    {
        internal static double s_time;
        internal static double s_unscaledTime;
        private static float s_deltaTime;
        private static float s_unscaledDeltaTime;
        private static int s_frameCount;

        public static float time { get { return (float)s_time; } }
        public static float deltaTime { get { return s_deltaTime; } }
        public static float unscaledTime { get { return (float)s_unscaledTime; } }
        public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
        public static float fixedDeltaTime { get { return Engine.FrameStep; } }
        public static int frameCount { get { return s_frameCount; } }
        public static float timeScale = 1f;

        internal static void Advance(float step)
        {
            s_unscaledDeltaTime = step;
            s_deltaTime = step * timeScale;
            s_time += s_deltaTime;
            s_unscaledTime += step;
            s_frameCount++;
        }

        internal static void Reset()
        {
            s_time = 0.0;
            s_unscaledTime = 0.0;
            s_deltaTime = 0f;
            s_unscaledDeltaTime = 0f;
            s_frameCount = 0;
            timeScale = 1f;
        }
    }
}
