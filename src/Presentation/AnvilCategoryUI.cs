/*
 * MonoBehaviour holding the references for one anvil category entry: icon, button, name text,
 * content object, an arrow with its rotation angle and duration, and an initial state, all exposed
 * read-only for a controller to drive. Select and Deselect only toggle the selection highlight,
 * and Category is assigned from outside.
 */
using ElleLia.VF.Production.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation
{
    public class AnvilCategoryUI : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Button _button;
        [SerializeField] private GameObject _selection;
        [SerializeField] private TextMeshProUGUI _categoryName;
        [SerializeField] private GameObject _content;
        [SerializeField] private GameObject _arrow;
        /// <summary>
        /// These arrow values are only exposed here; no rotation is performed in this class.
        /// </summary>
        [SerializeField] private float _arrowRotation;
        [SerializeField] private float _arrowRotationDuration;
        [SerializeField] private bool _initialState;

        public Image Icon => _icon;
        public Button Button => _button;
        public GameObject Selection => _selection;
        public TextMeshProUGUI CategoryName => _categoryName;
        public GameObject Content => _content;
        public GameObject Arrow => _arrow;
        public float ArrowRotation => _arrowRotation;
        public float ArrowRotationDuration => _arrowRotationDuration;
        public bool InitialState => _initialState;
        
        public AnvilSchemesCategory Category { get; set; }

        internal void Select()
        {
           _selection.SetActive(true);
        }

        internal void Deselect()
        {
            _selection.SetActive(false);
        }
    }
}
