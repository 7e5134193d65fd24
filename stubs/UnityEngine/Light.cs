// Stand-in for UnityEngine's Light (the engine is not rebuilt): only the members the modules call.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }
}
