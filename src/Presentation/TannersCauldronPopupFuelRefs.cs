using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace ElleLia.VF.Production.Presentation {

    /// <summary>
    /// Public class holding the references of the tanners cauldron fuel popup.
    /// </summary>
    public class TannersCauldronPopupFuelRefs : MonoBehaviour {

        #region FIELDS: SERIALIZED

        /*Public property for the left arrow button of this gui.*/
        [SerializeField]
        private Button _leftArrow;
        /*Public property for the right arrow button of this gui.*/
        [SerializeField]
        private Button _rightArrow;

        /*Public property for the amount text of this gui.*/
        [SerializeField]
        private TextMeshProUGUI _amountText;
        /*Public property for the name of the fuel text of this gui.*/
        [SerializeField] 
        private TextMeshProUGUI _itemName;
        
        /*Public property for the icon of the fuel of this gui.*/
        [SerializeField]
        private Image _icon;
        
        #endregion

        #region PROPERTIES: PUBLIC

        /// <summary>
        /// Public property to get the left arrow.
        /// </summary>
        public Button LeftArrow => _leftArrow;
        
        /// <summary>
        /// Public property to get the right arrow.
        /// </summary>
        public Button RightArrow => _rightArrow;
        /// <summary>
        /// Public property to get the amount of fuel.
        /// </summary>
        public TextMeshProUGUI AmountText => _amountText;
        
        /// <summary>
        /// Public property to get the name of the fuel.
        /// </summary>
        public TextMeshProUGUI ItemName => _itemName;
        
        /// <summary>
        /// Public property to get the icon of the fuel
        /// </summary>
        public Image Icon => _icon;

        #endregion
    }
}
