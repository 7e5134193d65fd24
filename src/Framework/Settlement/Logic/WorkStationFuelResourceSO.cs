using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Items.Data;
using UnityEngine;

namespace ElleLia.VF.Settlement.Logic
{
    /// <summary>An item that can be burnt in a work station, and how long one unit burns.</summary>
    [CreateAssetMenu(menuName = "Schemes/Settlement/Work Station Fuel Resource", fileName = "_Fuel_Resource")]
    public class WorkStationFuelResourceSO : DatabaseElementSO
    {
        [SerializeField] private ItemSchemeSO _itemScheme;
        [SerializeField] private float _burningMinutes = 60f;

        public ItemSchemeSO ItemScheme => _itemScheme;

        /// <summary>Game minutes one unit burns (before the station's multiplier).</summary>
        public float BurningMinutes => _burningMinutes;
    }

    [CreateAssetMenu(menuName = "Databases/Settlement/Work Station Fuel Resources", fileName = "Fuel_Resources_Database")]
    public class WorkStationFuelResourceDatabaseSO : DatabaseSO<WorkStationFuelResourceSO>
    {
        public WorkStationFuelResourceSO GetResourceByItemID(UintID p_itemID)
        {
            foreach (var resource in Elements)
            {
                if (resource != null && resource.ItemScheme != null && resource.ItemScheme.ElementID == p_itemID)
                {
                    return resource;
                }
            }

            return null;
        }
    }
}
