// Stand-in for Unity.Mathematics' float3 (the package is not rebuilt): only the members the modules call.
using UnityEngine;

namespace Unity.Mathematics
{
    public struct float3
    {
        public float x;
        public float y;
        public float z;

        public float3(float p_x, float p_y, float p_z)
        {
            x = p_x;
            y = p_y;
            z = p_z;
        }

        public static implicit operator Vector3(float3 p_v) => new Vector3(p_v.x, p_v.y, p_v.z);

        public static implicit operator float3(Vector3 p_v) => new float3(p_v.x, p_v.y, p_v.z);
    }
}
