// Stand-in for Unity's Time: a clock advanced by Host.Step each frame, so runs are repeatable.
namespace UnityEngine
{
    public static class Time
    {
        internal static double scaledTime;
        internal static double unscaled;

        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time => (float)scaledTime;
        public static float unscaledTime => (float)unscaled;
        public static float realtimeSinceStartup => (float)unscaled;
        /// <summary>
        /// Fixed at Unity's default and read-only here, while Unity lets it be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;

        internal static void Advance(float step)
        {
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            unscaled += step;
            scaledTime += deltaTime;
        }

        internal static void Reset()
        {
            scaledTime = 0;
            unscaled = 0;
            timeScale = 1f;
            deltaTime = 0;
            unscaledDeltaTime = 0;
        }
    }
}
