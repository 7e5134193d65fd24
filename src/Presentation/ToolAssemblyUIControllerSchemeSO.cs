/*
 * Scriptable asset that builds the tool assembly panel controller and passes it a scroll
 * sensitivity set in the inspector.
 */
using ElleLia.Core.UI.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Presentation {

	[CreateAssetMenu(
		menuName = "UI/Gameplay/Production/Tool Assembly Panel Controller Scheme",
		fileName = "Tool_Assembly_Controller_Scheme")]
	public class ToolAssemblyUIControllerSchemeSO : PanelControllerSchemeSO {

		#region FIELDS: SERIALIZED

		/// <summary>
		/// Passed unchanged to the controller's constructor.
		/// </summary>
		[SerializeField] private float _scrollSensitivity;

		#endregion

		#region METHODS: PUBLIC

		public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData) {
			return new ToolAssemblyUIController(
				ref p_baseData,
				_scrollSensitivity);
		}
		#endregion
	}
}
