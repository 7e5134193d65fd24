// Stand-in for UnityEngine's Quaternion (the engine is not rebuilt): only the members the modules call.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float p_x, float p_y, float p_z, float p_w)
        {
            x = p_x;
            y = p_y;
            z = p_z;
            w = p_w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        // Unity's convention: rotation about Z, then X, then Y (degrees).
        public static Quaternion Euler(Vector3 p_euler)
        {
            Quaternion qx = AngleAxis(p_euler.x, 1f, 0f, 0f);
            Quaternion qy = AngleAxis(p_euler.y, 0f, 1f, 0f);
            Quaternion qz = AngleAxis(p_euler.z, 0f, 0f, 1f);
            return qy * qx * qz;
        }

        private static Quaternion AngleAxis(float p_degrees, float p_ax, float p_ay, float p_az)
        {
            float half = p_degrees * Mathf.Deg2Rad * 0.5f;
            float s = MathF.Sin(half);
            return new Quaternion(p_ax * s, p_ay * s, p_az * s, MathF.Cos(half));
        }

        public Vector3 eulerAngles
        {
            get
            {
                // Inverse of Euler (Y * X * Z order).
                float sinX = Mathf.Clamp(2f * (w * x - y * z), -1f, 1f);
                float ex = MathF.Asin(sinX);
                float ey = MathF.Atan2(2f * (w * y + x * z), 1f - 2f * (x * x + y * y));
                float ez = MathF.Atan2(2f * (w * z + x * y), 1f - 2f * (x * x + z * z));
                return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
            }
        }

        private static float Wrap(float p_degrees) => (p_degrees % 360f + 360f) % 360f;

        public static Quaternion Inverse(Quaternion p_q) => new Quaternion(-p_q.x, -p_q.y, -p_q.z, p_q.w);

        public static Quaternion operator *(Quaternion p_a, Quaternion p_b) => new Quaternion(
            p_a.w * p_b.x + p_a.x * p_b.w + p_a.y * p_b.z - p_a.z * p_b.y,
            p_a.w * p_b.y + p_a.y * p_b.w + p_a.z * p_b.x - p_a.x * p_b.z,
            p_a.w * p_b.z + p_a.z * p_b.w + p_a.x * p_b.y - p_a.y * p_b.x,
            p_a.w * p_b.w - p_a.x * p_b.x - p_a.y * p_b.y - p_a.z * p_b.z);

        public static Vector3 operator *(Quaternion p_q, Vector3 p_v)
        {
            Quaternion result = p_q * new Quaternion(p_v.x, p_v.y, p_v.z, 0f) * Inverse(p_q);
            return new Vector3(result.x, result.y, result.z);
        }
    }
}
