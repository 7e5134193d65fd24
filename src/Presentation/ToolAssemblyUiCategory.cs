/*
 * Button for one tool assembly category, exposing its icon, button, selection marker and localized
 * name. Select and Deselect switch the marker's GameObject on or off.
 */
using ElleLia.VF.Production.Data;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation
{
    public class ToolAssemblyUiCategory : MonoBehaviour
    {
        [SerializeField] private Image      _icon;
        [SerializeField] private UnityEngine.UI.Button      _button;
        [SerializeField] private GameObject _selection;
        [SerializeField] private LocalizedString _categoryName;

        internal ToolAssemblyCategorySO Category {get; set;}

        public Image      Icon      => _icon;
        public UnityEngine.UI.Button      Button    => _button;
        public GameObject Selection => _selection;
        public LocalizedString CategoryName => _categoryName;

        /// <summary>
        /// The null-conditional skips the call when no selection object is assigned.
        /// </summary>
        internal void Select()   => _selection?.SetActive(true);
        internal void Deselect() => _selection?.SetActive(false);
    }
}
