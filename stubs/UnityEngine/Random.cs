// Stand-in for UnityEngine's Random (the engine is not rebuilt): only the members the modules call.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random();

        // The host may seed it for reproducible runs (not Unity API).
        public static void InitState(int p_seed) => _random = new System.Random(p_seed);

        // Max exclusive for ints, inclusive for floats, as in Unity.
        public static int Range(int p_min, int p_max) => p_max <= p_min ? p_min : _random.Next(p_min, p_max);

        public static float Range(float p_min, float p_max) => p_min + (float)_random.NextDouble() * (p_max - p_min);
    }
}
