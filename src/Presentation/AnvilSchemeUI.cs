/*
 * Anvil scheme list entry holding its icon, button and selection highlight, plus the anvil scheme,
 * item scheme and category that the code building the list assigns. Select and Deselect toggle the
 * highlight.
 */
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.Data;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation
{
    public class AnvilSchemeUI : MonoBehaviour
    {
        /// <summary>
        /// These fields are public as well as serialized, so they can be set directly as well as
        /// read through the properties.
        /// </summary>
        [SerializeField] public Image _icon;
        [SerializeField] public Button _button;
        [SerializeField] public GameObject _selection;

        public Image Icon => _icon;
        public Button Button => _button;
        public GameObject Selection => _selection;

        public AnvilItemSchemeSO AnvilScheme { get; set; }
        public ItemSchemeSO Scheme { get; set; }
        public AnvilSchemesCategory Category { get; set; }

        internal void Select()
        {
            _selection?.SetActive(true);
        }

        internal void Deselect()
        {
            _selection?.SetActive(false);
        }
    }
}
