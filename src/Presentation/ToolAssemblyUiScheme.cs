/*
 * One entry in the tool assembly scheme list. It exposes its widgets so another class can fill
 * them, and shows selection through a CanvasGroup's alpha.
 */
using System;
using ElleLia.VF.Production.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation
{
    public class ToolAssemblyUiScheme : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private TextMeshProUGUI _name;
        [SerializeField] private TextMeshProUGUI _type;
        [SerializeField] private TextMeshProUGUI _weight;
        [SerializeField] private TextMeshProUGUI _value;
        [SerializeField] private Button _button;
        [SerializeField] private CanvasGroup _selection;
        
        /// <summary>
        /// A public delegate field raised only by Select. Deselect does not raise anything.
        /// </summary>
        public Action OnSchemeHovered;

        /// <summary>
        /// The scheme this entry shows. It is set from outside and only read by callers.
        /// </summary>
        internal ToolAssemblySchemeSO Scheme { get; set; }
        public Image Icon => _icon;
        public TextMeshProUGUI Name => _name;
        public TextMeshProUGUI Type => _type;
        public TextMeshProUGUI Weight => _weight;
        public TextMeshProUGUI Value => _value;
        public Button Button => _button;
        public CanvasGroup Selection => _selection;

        public void Select()
        {
            // Alpha 1 shows the selection highlight. Deselect sets it back to 0.
            _selection.alpha = 1;
            OnSchemeHovered?.Invoke();
        }
        
        public void Deselect()
        {
            _selection.alpha = 0;
        }
    }
}
