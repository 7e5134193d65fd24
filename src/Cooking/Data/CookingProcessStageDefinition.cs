/*
 * Asset-menu definition for a cooking process stage that adds fuel settings to the crafting stage
 * definition: an enabled flag and a burn-time multiplier that defaults to 1.
 */
using ElleLia.VF.Production.Cooking.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Cooking.Data
{
    [CreateAssetMenu(menuName = "Definitions/Production/Cooking/Process Stage Definition")]
    public sealed class CookingProcessStageDefinition : CookingStageDefinition
    {
        [System.Serializable]
        internal class FuelData
        {
            [SerializeField] private bool _enabled;
            public bool Enabled => _enabled;

            [SerializeField] private float _burnTimeMultiplier = 1f;
            public float BurnTimeMultiplier => _burnTimeMultiplier;
        }

        [SerializeField] private FuelData _fuel;
        internal FuelData Fuel => _fuel;
    }
}
