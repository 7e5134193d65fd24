using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization.Components;
using UnityEngine.UI;
using ElleLia.VF.Settlement.Data;

namespace ElleLia.VF.Production.Presentation {

	/// <summary>
	/// Summary card of a recipe with a fixed set of material slots. Clicks are forwarded to the
	/// parent only while Enabled is true.
	/// </summary>
	public class SmeltingUiSummaryScheme : MonoBehaviour, IPointerClickHandler {
		#region FIELDS: SERIALIZED

		[SerializeField] protected Image _icon = null;
		[SerializeField] protected TextMeshProUGUI _name = null;
		[SerializeField] protected LocalizeStringEvent _localizeStringEvent = null;
		[SerializeField] protected SummarySchemeMaterialController[] _materials = null;

		protected WorkStationItemSchemeSO _scheme;

		#endregion

		#region PROPERTIES: INTERNAL

		/// <summary>
		/// Accessor to this scheme's scheme data.
		/// </summary>
		internal WorkStationItemSchemeSO Scheme => _scheme;

		#endregion

		#region EVENTS

		/// <summary>
		/// Event to notify parent when the scheme was clicked.
		/// </summary>
		internal event System.Action OnClicked = null;

		#endregion

		#region FIELDS: INTERNAL

		/// <summary>
		/// Flag to disable or enable the scheme.
		/// </summary>
		internal bool Enabled = true;

		#endregion

		#region METHODS: INTERNAL

		/// <summary>
		/// Method to update values.
		/// </summary>
		/// <param name="p_scheme">New scheme.</param>
		internal virtual void UpdateValues(WorkStationItemSchemeSO p_scheme)
		{
			_scheme = p_scheme;

			//updates visuals
			_icon.sprite = _scheme.ItemScheme.Data.Icon;
			// This assigns the reference rather than a resolved string, so the LocalizeStringEvent
			// resolves and refreshes the name text itself.
			_localizeStringEvent.StringReference = _scheme.ItemScheme.Data.LocalizedName;
			UpdateMaterials(_scheme.NeededMaterials);
		}
		#endregion

		/// <summary>
		/// Method to update all the materials.
		/// </summary>
		/// <param name="p_materials">Array of materials.</param>
		private void UpdateMaterials(Items.Data.InspectorItem[] p_materials)
		{
			// The slot count is fixed by _materials. Materials beyond it are never shown, and
			// slots beyond the recipe's materials are hidden.
			for (int i = 0; i < _materials.Length; ++i) {
				if (i >= p_materials.Length) {
					_materials[i].gameObject.SetActive(false);
					continue;
				}

				Sprite icon = p_materials[i].ItemReference.ItemScheme.Data.Icon;
				int amount = p_materials[i].ItemReference.GetAmount();

				_materials[i].UpdateValues(icon, amount);
				_materials[i].gameObject.SetActive(true);
			}
		}

		#region METHODS: PUBLIC

		/// <summary>
		/// Method to react on pointer click event.
		/// </summary>
		/// <param name="p_eventData">Event data instance.</param>
		public void OnPointerClick(PointerEventData p_eventData)
		{
			// Enabled only gates the click. It changes nothing visually.
			if (!Enabled)
				return;

			OnClicked?.Invoke();
		}
		#endregion
	}
}
