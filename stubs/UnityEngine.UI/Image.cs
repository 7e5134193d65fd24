// Stand-in for Unity UI's Image (the engine is not rebuilt): keeps the sprite and the fill amount; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        private float _fillAmount = 1f;

        public Sprite sprite { get; set; }

        // Unity clamps the fill amount to [0, 1].
        public float fillAmount
        {
            get => _fillAmount;
            set => _fillAmount = Mathf.Clamp01(value);
        }
    }
}
