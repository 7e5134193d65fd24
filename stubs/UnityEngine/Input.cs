// Stand-in for UnityEngine's legacy Input (the engine is not rebuilt): the pointer position, set by the host.
namespace UnityEngine
{
    public static class Input
    {
        // Read-only in Unity; the setter is the host's hook to place the pointer.
        public static Vector3 mousePosition { get; set; }
    }
}
