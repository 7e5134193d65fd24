/*
 * One row of the grindstone tool list. It exposes its icon, texts and button so the list builder
 * can fill them, carries the ToolItem it shows, and marks selection by switching a highlight
 * object on or off.
 */
using ElleLia.VF.Construction.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation {
    public class GrindstoneUiScheme : MonoBehaviour {
        [SerializeField] private Image _icon;
        [SerializeField] private TextMeshProUGUI _name;
        [SerializeField] private TextMeshProUGUI _statistic;
        [SerializeField] private TextMeshProUGUI _type;
        [SerializeField] private TextMeshProUGUI _weight;
        [SerializeField] private TextMeshProUGUI _value;
        [SerializeField] private Button _button;
        [SerializeField] private GameObject _selection;
        
        /// <summary>
        /// Set when the row is built. It is read later to move sharpened rows to the end and to
        /// decide which row is picked first.
        /// </summary>
        internal ToolItem ToolItem { get; set; }
        public Image Icon => _icon;
        public TextMeshProUGUI Name => _name;
        public TextMeshProUGUI Statistic => _statistic;
        public TextMeshProUGUI Type => _type;
        public TextMeshProUGUI Weight => _weight;
        public TextMeshProUGUI Value => _value;
        public Button Button => _button;

        /// <summary>
        /// Only the highlight object changes; tracking which row is selected happens elsewhere.
        /// </summary>
        internal void Select() {
            _selection.SetActive(true);
        }

        internal void Deselect() {
            _selection.SetActive(false);
        }
    }
}
