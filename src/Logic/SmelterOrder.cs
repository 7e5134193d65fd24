/*
 * Serializable pair of an item scheme and an amount that describes one smelter order. For each
 * order, the forming stage starts Amount ingots of the scheme's item.
 */
using ElleLia.VF.Items.Data;
using ElleLia.VF.Settlement.Data;
using System;
using UnityEngine;
using Sirenix.OdinInspector;
namespace ElleLia.VF.Production.Logic
{
    [Serializable]
    public class SmelterOrder
    {
        [SerializeField] private WorkStationItemSchemeSO _scheme;
        /// <summary>
        /// Number of ingots for this order; a zero or negative amount makes the forming loop start
        /// none.
        /// </summary>
        [SerializeField] private int _amount;
        public WorkStationItemSchemeSO Scheme => _scheme;
        public int Amount => _amount;

        public SmelterOrder()
        {
        }

        public SmelterOrder(WorkStationItemSchemeSO p_scheme, int p_amount)
        {
            _scheme = p_scheme;
            _amount = p_amount;
        }
    }
}
