using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation {

	/// <summary>
	/// Shows one material's icon and amount with no comparison against held stock. The fields are
	/// protected, so subclasses can reach them.
	/// </summary>
	public class SummarySchemeMaterialController : MonoBehaviour {
		#region FIELDS : SERIALIZED

		[SerializeField] protected Image _icon = null;
		[SerializeField] protected TextMeshProUGUI _amount = null;

		#endregion

		#region METHODS: INTERNAL

		/// <summary>
		/// Method to update the element's values.
		/// </summary>
		/// <param name="p_icon">Icon of the material.</param>
		/// <param name="p_amount">Amount of the material.</param>
		internal void UpdateValues(Sprite p_icon, int p_amount)
		{
			_icon.sprite = p_icon;
			_amount.text = $"{p_amount}";
		}

		#endregion
	}
}
