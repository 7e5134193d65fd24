// Stand-in for UnityEngine's Renderer and Material (the engine is not rebuilt): material properties are only stored.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material _material;

        // Unity gives each renderer its own material instance on first access.
        public Material material
        {
            get => _material ??= new Material { name = name + " (Instance)" };
            set => _material = value;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public void SetFloat(string p_name, float p_value) => _floats[p_name] = p_value;
    }
}
