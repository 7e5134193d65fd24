// Stand-in for UnityEngine's Time (the engine is not rebuilt): the frame's delta time the game reads, set by PlayerLoopHost.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }

        internal static void Advance(float p_deltaTime)
        {
            deltaTime = p_deltaTime;
        }
    }
}
