using UnityEngine;
using TMPro;

namespace ElleLia.VF.Production.Presentation {

    /// <summary>
    /// Controller class to set materials in a <see cref="SmeltingUiScheme"/>.
    /// </summary>
    public class SmeltingUiSchemeMaterial : MonoBehaviour {
        #region FIELDS

        [SerializeField] private UnityEngine.UI.Image _icon            = null;
        [SerializeField] private TextMeshProUGUI      _currentAmount   = null;
        [SerializeField] private TextMeshProUGUI      _amount          = null;

        #endregion

        #region METHODS

        /// <summary>
        /// Method to update the element's values.
        /// </summary>
        /// <param name="p_icon">Icon of the material.</param>
        /// <param name="p_currentAmount">Current amount of the material.</param>
        /// <param name="p_amount">Amount of the material.</param>
        internal void UpdateValues(Sprite p_icon, int p_currentAmount, int p_amount)
        {
            // All three serialized references default to null and are used without checks, so each
            // must be assigned in the inspector.
            _icon.sprite = p_icon;
            _currentAmount.text = $"{p_currentAmount}";
            _amount.text = $"{p_amount}";

            // Red marks a shortfall. With 3 held and 5 needed, the current amount turns red; equal
            // or greater amounts, such as 5 of 5, stay white.
            _currentAmount.color = p_currentAmount < p_amount ? Color.red : Color.white;
        }

        #endregion
    }
}
