/*
 * Asset configuring a kiln stage: how many work slots it has and which recipes it accepts.
 */
using ElleLia.VF.Settlement.Data;
using UnityEngine;

namespace ElleLia.VF.Production.CharcoalKiln.Data
{
    [CreateAssetMenu(menuName = "Configs/Production/Charcoal Kiln Stage Config", fileName = "Charcoal_Kiln_Stage_Config")]
    public class CharcoalKilnStageConfigSO : WorkStationStageConfigSO
    {
        #region VARIABLES
        
        /// <summary>
        /// Sets the length of the manager's slot array, which is fixed at construction.
        /// </summary>
        [SerializeField] private int _slotsCount;
        /// <summary>
        /// Searched in order, so the first entry whose material matches is used.
        /// </summary>
        [SerializeField] private CharcoalKilnItemSchemeSO[] _items;


        #endregion VARIABLES

        #region PROPERTIES

        public int SlotsCount => _slotsCount;
        
        public CharcoalKilnItemSchemeSO[] Items => _items;

        #endregion PROPERTIES
    }
}
