// Stand-in for UnityEngine's Cursor (the engine is not rebuilt): visibility and lock state are only stored.
namespace UnityEngine
{
    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        public static CursorLockMode lockState { get; set; }
    }
}
