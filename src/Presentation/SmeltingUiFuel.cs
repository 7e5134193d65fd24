using System;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace ElleLia.VF.Production.Presentation {

	/// <summary>
    /// Controller class of a smelting station's fuel slot.
    /// </summary>
	internal class SmeltingUiFuel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler {
		#region FIELDS

		[SerializeField] private Image _emptyIcon = null;
		[SerializeField] private Image _icon = null;
		[SerializeField] private Button _button = null;
		[SerializeField] private TextMeshProUGUI _amount = null;
		[SerializeField] private Image _fill = null;

		#endregion

		#region PROPERTIES

		/// <summary>
		/// Accessor to the empty icon.
		/// </summary>
		public Image EmptyIcon => _emptyIcon;

		/// <summary>
		/// Accessor to the icon.
		/// </summary>
		public Image Icon => _icon;

		/// <summary>
		/// Accessor to the button.
		/// </summary>
		public Button Button => _button;

		/// <summary>
		/// Read only property whether the fuel slot contains a fuel or not.
		/// </summary>
		public bool IsEmpty => _emptyIcon.gameObject.activeSelf;

		/// <summary>
		/// The fuel slot instance.
		/// </summary>
		public WorkStationFuelSlot FuelSlot { get; set; }

		#endregion

		#region EVENTS

		/// <summary>
		/// Event when cursor hovers on the fuel.
		/// </summary>
		internal event Action OnPointerEntered = null;

		/// <summary>
		/// Event when cursor exits on the fuel.
		/// </summary>
		internal event Action OnPointerExited = null;

		/// <summary>
		/// Event when the fuel is clicked in.
		/// </summary>
		internal event Action OnRightButtonClicked = null;
		#endregion

		#region METHODS: PUBLIC

		/// <summary>
		/// Method to update the fuel values.
		/// </summary>
		/// <param name="p_name">Name of the fuel.</param>
		/// <param name="p_icon">Icon of the fuel.</param>
		/// <param name="p_amount">Amount of the fuel.</param>
		internal void UpdateValues(string p_name, Sprite p_icon, int p_amount = 0)
		{
			// A null icon marks the slot as empty; p_amount is then written but kept hidden.
			bool empty = p_icon == null;

			_icon.sprite = p_icon;
			_amount.text = $"x{p_amount}";

			// The active state of the empty icon is what IsEmpty reads, so it has to follow the
			// icon.
			_emptyIcon.gameObject.SetActive(empty);
			_icon.gameObject.SetActive(!empty);
			_amount.gameObject.SetActive(!empty);
		}

		/// <summary>
		/// Method to update the fill of the fuel icon.
		/// </summary>
		/// <param name="p_value">Value of the fill amount.</param>
		internal void UpdateFill(float p_value)
		{
			// Image.fillAmount is clamped to the 0 to 1 range.
			_fill.fillAmount = p_value;
		}

		/// <summary>
		/// Method to dispose any instance or objects.
		/// </summary>
		internal void Dispose()
		{
			// Dropping the button listeners and event subscribers means nothing stays attached to
			// this component afterwards.
			_button.onClick.RemoveAllListeners();
			OnPointerEntered = null;
			OnPointerExited = null;
			OnRightButtonClicked = null;
		}

		#endregion

		#region METHODS: PUBLIC

		/// <summary>
		/// Method on pointer enter.
		/// </summary>
		/// <param name="p_eventData">Event data instance.</param>
		public void OnPointerEnter(PointerEventData p_eventData)
		{
			OnPointerEntered?.Invoke();
		}

		/// <summary>
		/// Method on pointer exit.
		/// </summary>
		/// <param name="p_eventData">Event data instance.</param>
		public void OnPointerExit(PointerEventData p_eventData)
		{
			// Exit is not raised while the slot is empty, though enter always is.
			if (IsEmpty)
				return;

			OnPointerExited?.Invoke();
		}

		/// <summary>
		/// Method on pointer click.
		/// </summary>
		/// <param name="p_eventData">Event data parameter.</param>
		public void OnPointerClick(PointerEventData p_eventData)
		{
			// Only right clicks raise OnRightButtonClicked; other buttons are ignored.
			if(p_eventData.button == PointerEventData.InputButton.Right)
				OnRightButtonClicked?.Invoke();
		}

		/// <summary>
		/// Method to initialize the slot.
		/// </summary>
		public void InitializeSlot()
		{
			// Passing a null icon puts the slot in its empty state.
			UpdateValues(string.Empty, null);
		}

		#endregion
	}
}
