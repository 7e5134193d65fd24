using ElleLia.Core.UI.Data;
using ElleLia.VF.DateTime.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Settlement.Data;
using ElleLia.Helpers;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace ElleLia.VF.Production.Presentation {

	/// <summary>
	/// Recipe row for the smelting panel. It shows icon, name, production time and the needed
	/// materials, and enables the base button only when every material is covered.
	/// </summary>
	public class SmeltingUiScheme : ProductionSchemeController {

		#region FIELDS: SERIALIZED

		[SerializeField] private Image _icon = null;
		[SerializeField] private TextMeshProUGUI _label = null;
		[SerializeField] private TextMeshProUGUI _time = null;
		[SerializeField] private UiElement _container = null;

		#endregion

		/// <summary>
		/// Adapter for datetime scene manager.
		/// </summary>
		public IDateTimeSceneManager DateTimeSceneManager { get; set; }

		#region EVENTS

		/// <summary>
		/// Event that returns the amount of the item.
		/// </summary>
		public event IntDelegate<ItemSchemeSO> OnGetAmount = null;

		/// <summary>
		/// Event that notifies when the cursor has entered the panel.
		/// </summary>
		public event System.Action<SmeltingUiScheme> OnMouseOver = null;

		#endregion

		#region METHODS: PUBLIC

		/// <summary>
		/// Method to notify parent when the cursor hovers on the scheme.
		/// </summary>
		public void NotifyOnMouseOver()
		{
			OnMouseOver?.Invoke(this);
		}

		#endregion

		#region METHODS: INTERNAL

		/// <summary>
		/// Method to update values.
		/// </summary>
		/// <param name="p_scheme">New scheme.</param>
		internal void UpdateValues(WorkStationItemSchemeSO p_scheme)
		{
			//gets scheme
			Scheme = p_scheme;

			//updates visual
			_icon.sprite = p_scheme.ItemScheme.Data.Icon;
			_label.text = p_scheme.ItemScheme.Data.LocalizedName.GetLocalizedString();
			// The production time is divided by the day's minute threshold, and the result is read
			// as minutes. Example: a quotient of 125 shows "02:05".
			UpdateTime(p_scheme.ProductionTime/DateTimeSceneManager.Day.MinuteThreshold);
			UpdateMaterials(p_scheme.NeededMaterials);
		}

		/// <summary>
		/// Method to update all the materials.
		/// </summary>
		internal void UpdateValues()
		{
			// This relies on Scheme having been set by an earlier UpdateValues(p_scheme) call.
			UpdateMaterials(Scheme.NeededMaterials);
		}

		/// <summary>
		/// Method to update the time text.
		/// </summary>
		/// <param name="p_productionTime">Production time of the recipe.</param>
		private void UpdateTime(float p_productionTime)
		{
			// The cast applies before the division, so fractions are dropped first (125.9 gives
			// 125, shown as "02:05"). Hours are not wrapped at 24, and D2 only pads, so 100 hours
			// shows "100".
			int hour = (int)p_productionTime/60;
			int min = (int)p_productionTime%60;
			_time.text = $"{hour:D2}:{min:D2}";
		}
		
		/// <summary>
		/// Method to update all the materials.
		/// </summary>
		/// <param name="p_materials">Array of materials.</param>
		private void UpdateMaterials(InspectorItem[] p_materials)
		{
			//destroys old elements
			_container.DestroyAllRuntimeElements();

			//adds new elements
			bool enable = true;
			foreach (var material in p_materials) {

				SmeltingUiSchemeMaterial element =
					_container.AddRuntimeElement().GetComponent<SmeltingUiSchemeMaterial>();

				Sprite icon = material.ItemReference.ItemScheme.Data.Icon;
				int amount = material.ItemReference.GetAmount();
				
				// OnGetAmount is invoked without a null check, so a handler must be subscribed
				// before any update. With several handlers, only the last one's return value is
				// used.
				int currentAmount = OnGetAmount(material.ItemReference.ItemScheme);
				
				element.UpdateValues(icon, currentAmount, amount);
				element.gameObject.SetActive(true);

				// One short material is enough to disable the recipe. An empty materials array
				// leaves the button interactable.
				if (currentAmount < amount)
					enable = false;
			}

			_button.interactable = enable;
		}
		#endregion
	}
}
