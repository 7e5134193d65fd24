/*
 * Defines an achievement asset that tracks a configured list of cooking recipes: when asked for a
 * controller, it passes its recipe array to a cooking-specific controller built on the shared
 * production achievement logic.
 */
using ElleLia.VF.Achievements.Data;
using ElleLia.VF.Achievements.Logic;
using ElleLia.VF.Production.Cooking.Data;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Production.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Cooking.Logic
{
    [CreateAssetMenu(menuName = "Schemes/Production/Cooking/Cooked Foods Achievement")]
    public class CraftedFoodsAchievementSchemeSO : AchievementSchemeSO
    {
        [SerializeField]
        private CookingRecipeSO[] _foodSchemes;


        protected override AchievementController OnCreateController(AchievementControllerArgs p_args)
        {
            return new CookedFoodsAchievementController(p_args, _foodSchemes);
        }
    }

    /// <summary>
    /// Adds no behaviour of its own; the type arguments bind the generic base to cooking recipes
    /// and the cooking stage manager.
    /// </summary>
    public class CookedFoodsAchievementController : ProductionAchievementController<CookingRecipeSO, CookingStageManager>
    {
     

        public CookedFoodsAchievementController(AchievementControllerArgs p_args, CookingRecipeSO[] p_foodSchemes) : base(p_args, p_foodSchemes)
        {
           
        }
    }
}
