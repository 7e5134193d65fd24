using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation
{
    /// <summary>
    /// Controller class of a material of a <see cref="ToolAssemblySchemeElement"/>.
    /// </summary>
    public class ToolAssemblyUiMaterial : MonoBehaviour
    {
        #region FIELDS: SERIALIZED

        /// <summary>
        /// This class holds no update logic; callers fill these parts through the read-only
        /// accessors below.
        /// </summary>
        [SerializeField] private Image          _icon;
        /// <summary>
        /// A CanvasGroup rather than a GameObject, so the ready frame can be faded through its
        /// alpha instead of switched on and off.
        /// </summary>
        [SerializeField] private CanvasGroup _readyFrame;
        [SerializeField] private TextMeshProUGUI   _name;
        [SerializeField] private TextMeshProUGUI   _amount;
        [SerializeField] private RectTransform _lineRenderer;
        
        #endregion

        #region PROPERTIES

        /// <summary>
        /// Accessor to the icon.
        /// </summary>
        public Image Icon => _icon;
        
        /// <summary>
        /// Accessor to the readyframe.
        /// </summary>
        public CanvasGroup ReadyFrame => _readyFrame;

        /// <summary>
        /// Accessor to the name text.
        /// </summary>
        public TextMeshProUGUI Name => _name;

        /// <summary>
        /// Accessor to the amount text.
        /// </summary>
        public TextMeshProUGUI Amount => _amount;
        
        /// <summary>
        /// Accessor to the line renderer.
        /// </summary>
        public RectTransform LineRenderer => _lineRenderer;
        #endregion
    }
}
