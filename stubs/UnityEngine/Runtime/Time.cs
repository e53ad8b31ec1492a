// Stand-in for Unity's engine: the frame clock, advanced by Engine.Step.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time;
        private static double s_realtime;
        private static float s_deltaTime;
        private static int s_frameCount;

        public static float timeScale = 1f;

        public static float deltaTime { get { return s_deltaTime; } }
        public static float time { get { return (float)s_time; } }
        public static float realtimeSinceStartup { get { return (float)s_realtime; } }
        public static int frameCount { get { return s_frameCount; } }

        internal static void BeginFrame(float step)
        {
            s_frameCount++;
            s_deltaTime = step * timeScale;
            s_time += s_deltaTime;
            // realtimeSinceStartup advances by the fixed step each frame in this stub, not by
            // wall-clock time as in Unity.
            s_realtime += step;
        }

        internal static void Reset()
        {
            s_time = 0;
            s_realtime = 0;
            s_deltaTime = 0f;
            s_frameCount = 0;
            timeScale = 1f;
        }
    }
}
