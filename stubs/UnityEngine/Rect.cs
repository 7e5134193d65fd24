// Stand-in for UnityEngine's Rect (the engine is not rebuilt): only the members the modules call.
namespace UnityEngine
{
    [System.Serializable]
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float p_x, float p_y, float p_width, float p_height)
        {
            x = p_x;
            y = p_y;
            width = p_width;
            height = p_height;
        }

        public bool Contains(Vector2 p_point) => p_point.x >= x && p_point.x < x + width && p_point.y >= y && p_point.y < y + height;
    }
}
