// Stand-in for UnityEngine's Time (the engine is not rebuilt): the clock the game reads, advanced by PlayerLoopHost.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float time { get; private set; }

        public static int frameCount { get; private set; }

        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float p_unscaledDeltaTime)
        {
            unscaledDeltaTime = p_unscaledDeltaTime;
            deltaTime = p_unscaledDeltaTime * timeScale;
            time += deltaTime;
            frameCount++;
        }
    }
}
