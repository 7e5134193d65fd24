// Stand-in for Unity UI's layout groups and LayoutRebuilder (the engine is not rebuilt): no layout is computed here.
namespace UnityEngine.UI
{
    public abstract class LayoutGroup : MonoBehaviour
    {
    }

    public class HorizontalLayoutGroup : LayoutGroup
    {
        // Positions are not computed: nothing is drawn.
        public void SetLayoutHorizontal()
        {
        }
    }

    public static class LayoutRebuilder
    {
        // Positions are not computed: nothing is drawn.
        public static void ForceRebuildLayoutImmediate(RectTransform p_layoutRoot)
        {
        }
    }
}
