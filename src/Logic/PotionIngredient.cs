/*
 * Serializable pair of an item scheme and a quantity, editable in the inspector and settable from
 * code.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory;

namespace ElleLia.VF.Production.Logic
{
    [System.Serializable]
    public class PotionIngredient
    {
        [SerializeField]
        private ItemSchemeSO _item;
        /// <summary>
        /// Defaults to 1. Neither setter nor field validates zero or negative values.
        /// </summary>
        [SerializeField]
        private int _amount = 1;

        public ItemSchemeSO Item
        {
            get => _item;
            set => _item = value;
        }

        public int Amount
        {
            get => _amount;
            set => _amount = value;
        }
    }
}
