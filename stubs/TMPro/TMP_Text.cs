// Stand-in for TextMeshPro's TMP_Text and TextMeshProUGUI (the engine is not rebuilt): the text, colour and style it holds; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        public string text { get; set; } = string.Empty;

        public TMP_StyleSheet styleSheet { get; }

        public TMP_Style textStyle { get; set; }

        public void SetText(string p_sourceText, bool p_syncTextInputBox = true)
        {
            text = p_sourceText;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
