// Stand-in for Unity UI's ScrollRect (the engine is not rebuilt): its content and a stored vertical scroll position.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content { get; }

        // No layout runs here, so the position is kept as set rather than derived from the content's bounds.
        public float verticalNormalizedPosition { get; set; }
    }
}
