// Stand-in for UnityEngine's Mathf (the engine is not rebuilt): only the members the modules call.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;
        public const float Rad2Deg = 180f / MathF.PI;

        public static int CeilToInt(float p_f) => (int)MathF.Ceiling(p_f);

        public static int FloorToInt(float p_f) => (int)MathF.Floor(p_f);

        // Unity rounds halves to even, as Math.Round does by default.
        public static int RoundToInt(float p_f) => (int)MathF.Round(p_f);

        public static float Round(float p_f) => MathF.Round(p_f);

        public static float Floor(float p_f) => MathF.Floor(p_f);

        public static float Abs(float p_f) => MathF.Abs(p_f);

        public static float Sqrt(float p_f) => MathF.Sqrt(p_f);

        public static float Min(float p_a, float p_b) => p_a < p_b ? p_a : p_b;

        public static int Min(int p_a, int p_b) => p_a < p_b ? p_a : p_b;

        public static float Max(float p_a, float p_b) => p_a > p_b ? p_a : p_b;

        public static int Max(int p_a, int p_b) => p_a > p_b ? p_a : p_b;

        public static float Clamp(float p_value, float p_min, float p_max) => p_value < p_min ? p_min : p_value > p_max ? p_max : p_value;

        public static float Clamp01(float p_value) => Clamp(p_value, 0f, 1f);
    }
}
