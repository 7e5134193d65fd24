// Stand-in for UnityEngine's RectTransformUtility (the engine is not rebuilt): screen point -> rect-local point.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        // A null camera means a screen-space overlay canvas, where screen and world coordinates coincide.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform p_rect, Vector2 p_screenPoint, Camera p_camera, out Vector2 p_localPoint)
        {
            p_localPoint = p_rect.InverseTransformPoint(new Vector3(p_screenPoint.x, p_screenPoint.y, p_rect.position.z));
            // Always true; Unity returns false when a camera ray misses the rect's plane.
            return true;
        }
    }
}
