/*
 * Holds the icon, item name and amount texts of one anvil requirement row, exposed read-only for
 * other code to fill in.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation
{
    public class AnvilRequirementUI : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private TextMeshProUGUI _itemName;
        [SerializeField] private TextMeshProUGUI _amount;

        public Image Icon => _icon;
        public TextMeshProUGUI ItemName => _itemName;
        public TextMeshProUGUI Amount => _amount;
    }
}
