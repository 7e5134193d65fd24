/*
 * Creatable stage config for the tanner's cauldron: processing time, recipes mapping a resource to
 * a product, a burning time multiplier and a looping fire sound.
 */
using AK.Wwise;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Settlement.Data;
using UnityEngine;
using Event = AK.Wwise.Event;

namespace ElleLia.VF.Production.Data
{
    [CreateAssetMenu(menuName = "Configs/Production/Tanners Cauldron Config")]
    public sealed class TannersCauldronConfigSO : WorkStationStageConfigSO
    {
        /// <summary>
        /// Whole seconds, defaulting to 30 on new assets; being an int, fractional durations cannot
        /// be set.
        /// </summary>
        [Tooltip("In seconds")]
        [SerializeField] private int _processingTime = 30;

        [SerializeField] private TannersCauldronRecipe[] _recipes;
        [SerializeField] private float                   _burningTimeMultiplier;
        
        [SerializeField] private Event _fireLoopSfx;

        public int                       ProcessingTime       => _processingTime;
        public TannersCauldronRecipe[]   Recipes              => _recipes;
        public float                     BurningTimeMultiplier => _burningTimeMultiplier;
        public Event FireLoopSfx => _fireLoopSfx;
    }
}
