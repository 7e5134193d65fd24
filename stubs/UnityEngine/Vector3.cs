// Stand-in for UnityEngine's Vector3 (the engine is not rebuilt): only the members the modules call.
namespace UnityEngine
{
    [System.Serializable]
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float p_x, float p_y, float p_z)
        {
            x = p_x;
            y = p_y;
            z = p_z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);

        public static Vector3 one => new Vector3(1f, 1f, 1f);

        public static Vector3 down => new Vector3(0f, -1f, 0f);

        public float magnitude => Mathf.Sqrt(x * x + y * y + z * z);

        // Unity returns zero for a vector too small to normalize.
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static Vector3 Scale(Vector3 p_a, Vector3 p_b) => new Vector3(p_a.x * p_b.x, p_a.y * p_b.y, p_a.z * p_b.z);

        public static float Distance(Vector3 p_a, Vector3 p_b) => (p_a - p_b).magnitude;

        public static Vector3 Lerp(Vector3 p_a, Vector3 p_b, float p_t)
        {
            p_t = Mathf.Clamp01(p_t);
            return p_a + (p_b - p_a) * p_t;
        }

        public static Vector3 operator +(Vector3 p_a, Vector3 p_b) => new Vector3(p_a.x + p_b.x, p_a.y + p_b.y, p_a.z + p_b.z);

        public static Vector3 operator -(Vector3 p_a, Vector3 p_b) => new Vector3(p_a.x - p_b.x, p_a.y - p_b.y, p_a.z - p_b.z);

        public static Vector3 operator *(Vector3 p_a, float p_d) => new Vector3(p_a.x * p_d, p_a.y * p_d, p_a.z * p_d);

        public static Vector3 operator /(Vector3 p_a, float p_d) => new Vector3(p_a.x / p_d, p_a.y / p_d, p_a.z / p_d);
    }
}
