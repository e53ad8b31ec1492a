// Stand-in for Unity's engine: the frame clock, advanced by Engine.Step.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time;
        internal static double s_unscaledTime;
        internal static double s_realtime;
        private static float s_deltaTime;
        private static float s_unscaledDeltaTime;
        private static int s_frameCount;
        private static float s_timeScale = 1f;

        public static float deltaTime { get { return s_deltaTime; } }
        public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
        public static float time { get { return (float)s_time; } }
        public static double timeAsDouble { get { return s_time; } }
        public static float unscaledTime { get { return (float)s_unscaledTime; } }
        public static float realtimeSinceStartup { get { return (float)s_realtime; } }
        public static int frameCount { get { return s_frameCount; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value; }
        }

        internal static void BeginFrame(float step)
        {
            s_frameCount++;
            s_unscaledDeltaTime = step;
            s_deltaTime = step * s_timeScale;
            s_time += s_deltaTime;
            s_unscaledTime += step;
            s_realtime += step;
        }

        internal static void Reset()
        {
            s_time = 0;
            s_unscaledTime = 0;
            s_realtime = 0;
            s_deltaTime = 0f;
            s_unscaledDeltaTime = 0f;
            s_frameCount = 0;
            s_timeScale = 1f;
        }
    }
}
