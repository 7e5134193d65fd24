/*
 * Scriptable asset, created from the editor's asset menu, that builds the tanning rack panel
 * controller. It bundles the craft, select and slot sound events from the inspector into one
 * collection.
 */
using ElleLia.Core.UI.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Presentation {

	[CreateAssetMenu(
		menuName = "UI/Gameplay/Production/Tanning Rack/Panel Controller Scheme",
		fileName = "Production_Controller_Scheme")]
	public class TanningRackUIPanelSchemeSO : PanelControllerSchemeSO {

		#region FIELDS: SERIALIZED
		/*Private property for the craft's button sound effects.*/
		[SerializeField]
		private AK.Wwise.Event _craftButtonSFX;
		/*Private property for the select's button sound effects.*/
		[SerializeField]
		private AK.Wwise.Event _selectButtonSFX;
		
		[SerializeField] private AK.Wwise.Event _slotButtonSFX; 
		#endregion

		#region METHODS: PUBLIC

		public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
		{
			
			// A new collection is built on every call. The argument order must match the
			// constructor: craft, then select, then slot.
			TanningRackUIPanelSFXCollection collection = new TanningRackUIPanelSFXCollection(
				_craftButtonSFX,
				_selectButtonSFX, 
				_slotButtonSFX);
			// The base data is passed by reference, along with the collection built just above.
			return new TanningRackUIPanelController(ref p_baseData, collection);
		}
		#endregion
	}

	/// <summary>
	/// Public class that stores all sound effects for the TanningRack.
	/// </summary>
	public class TanningRackUIPanelSFXCollection {
		
		/// <summary>
		/// These fields are assigned only by the constructor below. The class is not marked
		/// serializable, so it exists only at runtime.
		/// </summary>
		public AK.Wwise.Event CraftButtonSFX;
		public AK.Wwise.Event SelectButtonSFX;
		public AK.Wwise.Event SlotButtonSFX;
		
		public TanningRackUIPanelSFXCollection(AK.Wwise.Event p_craftButtonSFX, 
			AK.Wwise.Event p_selectButtonSFX, 
			AK.Wwise.Event p_slotButtonSFX)
		{
			CraftButtonSFX = p_craftButtonSFX;
			SelectButtonSFX = p_selectButtonSFX;
			SlotButtonSFX = p_slotButtonSFX;
		}
	}
}
