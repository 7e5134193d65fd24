// Stand-in for Unity UI's Graphic (the engine is not rebuilt): the tint colour its subclasses share; nothing is drawn.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }
}
