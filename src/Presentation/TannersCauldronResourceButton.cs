using ElleLia.VF.Items.Data;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace ElleLia.VF.Production.Presentation {

    /// <summary>
    /// Public class controller for a resource button of the tanners cauldron resource gui.
    /// </summary>
    public class TannersCauldronResourceButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
        #region FIELDS: SERIALIZED

        /*Public property for the background icon of this gui.*/
        [SerializeField]
        private Image _icon;

        /*Public property for the highlight of this gui.*/
        [SerializeField]
        private Image _hover;

        /*Public property for the highlight of this gui.*/
        [SerializeField]
        private Image _hoverFrame;

        /*Public property for the button of this gui.*/
        [SerializeField]
        private Button _button;
        /*Public property for the text of this gui.*/
        [SerializeField]
        private TextMeshProUGUI _text;

        #endregion

        #region FIELDS: PRIVATE

        /*Private field for the resource.*/
        [SerializeField]
        private ItemSchemeSO _resource;

        #endregion

        #region PROPERTIES: PUBLIC

        /// <summary>
        /// Public property to get the button of this gui.
        /// </summary>
        public Button Button => _button;

        /// <summary>
        /// Public property to get the resource of this gui.
        /// </summary>
        public ItemSchemeSO Resource => _resource;

        /// <summary>
        /// The panel writes the resource name here and greys it out when the button is unavailable.
        /// </summary>
        public TextMeshProUGUI Text => _text; 

        #endregion

        #region METHODS: UNITY

        /// <summary>
        /// _resource must be assigned in the inspector. The icon is set once here, and the
        /// highlight starts hidden.
        /// </summary>
        private void Awake() {
            _icon.sprite = _resource.Data.Icon;
            _hover.gameObject.SetActive(false);
            _hoverFrame.gameObject.SetActive(false);
        }

        /// <summary>
        /// Called by the panel before it recomputes interactable. Otherwise a highlight shown while
        /// hovered would stay on after the button turns non-interactable, because OnPointerExit
        /// then does nothing.
        /// </summary>
        public void ResetHighlight() {
            _hover.gameObject.SetActive(false);
            _hoverFrame.gameObject.SetActive(false);
        }

        #endregion

        #region METHODS: INTERFACE

        /// <summary>
        /// Public method to show the highlight when the mouse is hovering.
        /// </summary>
        /// <param name="eventData">Event data instance.</param>
        public void OnPointerEnter(PointerEventData eventData) {
            // No highlight is shown for a non-interactable button.
            if (_button.interactable) {
                _hover.gameObject.SetActive(true);
                _hoverFrame.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Public method to hide the highlight again.
        /// </summary>
        /// <param name="eventData">Event data instance.</param>
        public void OnPointerExit(PointerEventData eventData) {
            // Hiding is also gated on interactable, so ResetHighlight is the way to clear a
            // highlight on a disabled button.
            if (_button.interactable) {
                _hover.gameObject.SetActive(false);
                _hoverFrame.gameObject.SetActive(false);
            }
        }

        #endregion

        #region DEBUG 
        /// <summary>
        /// Private method for getting the resources at this tanning cauldron.
        /// </summary>
        /// <returns>Always null.</returns>
        IEnumerable GetRecipesResources() {
            return null;
        }

        #endregion 
    }

}
