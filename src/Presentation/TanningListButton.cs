/*
 * List entry for one tanning rack recipe. UpdateValues stores the recipe in the inherited Scheme
 * and shows the pelt's icon and localized name. ShowProduct adds one product icon per call, and
 * ToggleAvailability dims the entry and locks its button. OnMouseOver is raised by
 * NotifyOnMouseOver with this entry as its argument.
 */
using ElleLia.Core.UI.Data;
using ElleLia.Helpers;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.Data;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

namespace ElleLia.VF.Production.Presentation
{
    internal class TanningListButton : ProductionSchemeController
    {
        private const float DISABLED_ALPHA = 0.6f;
        #region FIELDS: SERIALIZED
        [SerializeField] private Image _icon;
        [SerializeField] private TextMeshProUGUI _label;
        [SerializeField] private GameObject _productPrefab;
        [SerializeField] private GameObject _products;
        [SerializeField] private CanvasGroup _canvasGroup;

        #endregion

        #region EVENTS
        /// <summary>
        /// Event that returns the amount of the item.
        /// </summary>
        public event IntDelegate<ItemSchemeSO> OnGetAmount = null;

        /// <summary>
        /// Event that notifies when the cursor has entered the panel.
        /// </summary>
        public event System.Action<TanningListButton> OnMouseOver = null;
        #endregion
        #region METHODS: PUBLIC
        public void NotifyOnMouseOver()
        {
	        OnMouseOver?.Invoke(this);
        }
        #endregion
        #region METHODS: INTERNAL

        internal void UpdateValues(TanningRackWorkstationItemSchemeSO p_scheme) {
            //get scheme
            Scheme = p_scheme;
            
            //update visual
            _icon.sprite = p_scheme.PeltScheme.Data.Icon;
            // The amount is appended only when it is above one: an amount of 3 gives "Name (3)",
            // while 1 or less gives just the name.
            _label.text = p_scheme.PeltScheme.Data.LocalizedName.GetLocalizedString() + (p_scheme.Amount > 1 ? $" ({p_scheme.Amount})" : "");
        }

        internal void ShowProduct(ItemReference p_product) {
            // Each call adds one more icon under the products object. The prefab needs a
            // TanningProductIcon component, otherwise GetComponent returns null and SetProduct
            // throws.
            TanningProductIcon productIcon = Instantiate(_productPrefab, _products.transform).GetComponent<TanningProductIcon>();
            productIcon.SetProduct(p_product);
        }

        #endregion

        internal void ToggleAvailability(bool p_isAvailable)
        {
            // Available entries stay fully opaque, and unavailable ones fade to 0.6 alpha.
            _canvasGroup.alpha = p_isAvailable ? 1f : DISABLED_ALPHA;
            
            // SchemeButton comes from ProductionSchemeController, so a dimmed entry also stops
            // taking clicks.
            SchemeButton.interactable = p_isAvailable;
        }
    }
}
