// Stand-in for TextMeshPro's TMP_StyleSheet and TMP_Style (the engine is not rebuilt): named styles only, no markup.
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
    public class TMP_StyleSheet : ScriptableObject
    {
        private readonly List<TMP_Style> _styles = new List<TMP_Style>();

        // No style markup is loaded here: a sheet answers with one style object per name, so callers can compare what they set.
        public TMP_Style GetStyle(string p_name)
        {
            TMP_Style style = _styles.Find(p_style => p_style.name == p_name);
            if (style == null)
            {
                style = new TMP_Style(p_name);
                _styles.Add(style);
            }
            return style;
        }
    }

    [System.Serializable]
    public class TMP_Style
    {
        public TMP_Style(string p_name)
        {
            name = p_name;
        }

        public string name { get; }
    }
}
