// Stand-in for UnityEngine's Random (the engine is not rebuilt): only the members the modules call.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        public static float Range(float p_min, float p_max) => p_min + (float)_random.NextDouble() * (p_max - p_min);
    }
}
