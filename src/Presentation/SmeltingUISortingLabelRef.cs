using ElleLia.VF.Production.Data;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace ElleLia.VF.Production.Presentation
{
    /// <summary>
    /// Ties one sorting header button and its arrow to the sorting type it applies. All three are
    /// set in the inspector and exposed read-only.
    /// </summary>
    public class SmeltingUISortingLabelRef : MonoBehaviour
    {
        #region FIELDS: SERIALIZED

        /**Private field for the button.*/
        [SerializeField]
        private Button _button;
        /**Private field for the button's arrow.*/
        [SerializeField]
        private Transform _arrow;
        /**Private field for the sorting type.*/
        [SerializeField]
        private SmelterMaterialSortingType _sorting;

        #endregion

        #region PROPERTIES: PUBLIC

        /// <summary>
        /// Accessor to button.
        /// </summary>
        public Button Button => _button;

        public Transform Arrow => _arrow;

        public SmelterMaterialSortingType Sorting => _sorting;

        #endregion
    }
}
