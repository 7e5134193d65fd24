/*
 * Shows one item's icon and name next to a counter that runs from 0 up to a maximum given by
 * UpdateValues, displayed as "value/max". IncreaseCounter and DecreaseCounter move the counter by
 * one and ignore any step that would leave that range. The plus and minus buttons are exposed so
 * outside code can wire their clicks, and Enable and Disable only switch whether the buttons can
 * be pressed.
 */
using ElleLia.VF.Items.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation {
    public class FuelUiItem : MonoBehaviour {
        [SerializeField] private Image _iconImage;
        [SerializeField] private TextMeshProUGUI _nameText;
        [SerializeField] private Button _plusButton;
        [SerializeField] private Button _minusButton;
        [SerializeField] private TextMeshProUGUI _valueText;

        private int _maxValue;
        private int _value;

        public Button PlusButton => _plusButton;
        public Button MinusButton => _minusButton;
        public int Value => _value;
        internal Item Item { get; private set; }

        /// <summary>
        /// Rebinds the widget to an item and a new maximum, then redraws the text. The current
        /// count is left as it is.
        /// </summary>
        internal void UpdateValues(Item p_item, int p_maxValue) {
            Item = p_item;
            _maxValue = p_maxValue;
            _iconImage.sprite = p_item.Icon;
            _nameText.text = p_item.Name;
            UpdateValue();
        }

        internal void IncreaseCounter() {
            int t_newValue = _value + 1;
            // At the maximum the step is ignored: at 3/3, a plus press leaves 3/3.
            if ( t_newValue > _maxValue ) {
                return;
            }

            _value = t_newValue;
            UpdateValue();
        }

        internal void DecreaseCounter() {
            int t_newValue = _value - 1;
            // At zero the step is ignored, so the count never drops below 0.
            if ( t_newValue < 0 ) {
                return;
            }

            _value = t_newValue;
            UpdateValue();
        }

        internal void Enable() {
            ToggleButtons(true);
        }

        internal void Disable() {
            ToggleButtons(false);
        }

        private void UpdateValue() {
            _valueText.text = $"{_value}/{_maxValue}";
        }

        private void ToggleButtons(bool p_interactable) {
            _plusButton.interactable = p_interactable;
            _minusButton.interactable = p_interactable;
        }
    }
}
