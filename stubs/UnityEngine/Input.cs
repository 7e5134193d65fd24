// Stand-in for UnityEngine's legacy Input (the engine is not rebuilt): the pointer position; no device moves it.
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition { get; }
    }
}
