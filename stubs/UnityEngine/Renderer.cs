// Stand-in for UnityEngine's Renderer and Material (the engine is not rebuilt): each renderer's own material; nothing is drawn, so its properties are not kept.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material _material;

        // Unity gives each renderer its own material instance on first access.
        public Material material => _material ??= new Material { name = name + " (Instance)" };
    }

    public class Material : Object
    {
        // Nothing is drawn, so the shader property is not kept.
        public void SetFloat(string p_name, float p_value)
        {
        }
    }
}
