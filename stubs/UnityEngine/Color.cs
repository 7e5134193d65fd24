// Stand-in for UnityEngine's Color (the engine is not rebuilt): only the members the modules call.
namespace UnityEngine
{
    [System.Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float p_r, float p_g, float p_b, float p_a = 1f)
        {
            r = p_r;
            g = p_g;
            b = p_b;
            a = p_a;
        }

        public static Color white => new Color(1f, 1f, 1f);

        public static Color black => new Color(0f, 0f, 0f);

        public static Color red => new Color(1f, 0f, 0f);

        public static Color green => new Color(0f, 1f, 0f);

        public static Color gray => new Color(0.5f, 0.5f, 0.5f);

        public static Color clear => new Color(0f, 0f, 0f, 0f);

        public static bool operator ==(Color p_a, Color p_b) => p_a.r == p_b.r && p_a.g == p_b.g && p_a.b == p_b.b && p_a.a == p_b.a;

        public static bool operator !=(Color p_a, Color p_b) => !(p_a == p_b);

        public override bool Equals(object p_other) => p_other is Color other && this == other;

        public override int GetHashCode() => r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1);

        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }
}
