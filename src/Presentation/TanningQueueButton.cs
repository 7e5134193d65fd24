/*
 * Queue entry for a tanning rack recipe that exposes its button, icon and name, and fills a fixed
 * row of material slots from an array of item references.
 */
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.Data;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Button = UnityEngine.UI.Button;

namespace ElleLia.VF.Production.Presentation
{
    internal class TanningQueueButton : MonoBehaviour
    {
        [SerializeField] private Button _button;
        [SerializeField] private Image _icon;
        [SerializeField] private TextMeshProUGUI _name;
        [SerializeField] private SummarySchemeMaterialController[] _materials;

        public Button Button => _button;
        public Image Icon => _icon;
        public TextMeshProUGUI Name => _name;
        internal TanningRackWorkstationItemSchemeSO Scheme { get; set; }

        public void UpdateProducts(ItemReference[] p_materials) {
            // Slots are filled in order. With 3 slots and 2 items, slots 0 and 1 are shown and
            // slot 2 is hidden. Items past the slot count are not shown.
            for (int i = 0; i < _materials.Length; ++i) {
                if (i >= p_materials.Length) {
                    _materials[i].gameObject.SetActive(false);
                    continue;
                }

                Sprite icon = p_materials[i].ItemScheme.Data.Icon;
                int amount = p_materials[i].GetAmount();

                _materials[i].UpdateValues(icon, amount);
                _materials[i].gameObject.SetActive(true);
            }
        }
    }
}
