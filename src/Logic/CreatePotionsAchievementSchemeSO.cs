/*
 * Lets a designer create an achievement asset that lists potion schemes. When the achievement
 * system asks for a controller, the asset passes those schemes to a controller built on the shared
 * production achievement logic, typed to potion schemes and the herbal stage manager.
 */
using ElleLia.Core.Quests.Data;
using ElleLia.VF.Achievements.Data;
using ElleLia.VF.Achievements.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Logic
{ 
    [CreateAssetMenu(menuName = "Schemes/Production/Herbalism/Create Potions Achievement")]
    public class CreatePotionsAchievementSchemeSO : AchievementSchemeSO
    {
        [SerializeField] private PotionProductionSchemeSO[] _potionSchemes;
        
        protected override AchievementController OnCreateController(AchievementControllerArgs p_args)
        {
            return new CreatePotionsAchievementController(p_args, _potionSchemes);
        }
    }

    public class CreatePotionsAchievementController : ProductionAchievementController<PotionProductionSchemeSO, HerbalStageManager>
    {
        public CreatePotionsAchievementController(AchievementControllerArgs p_args, PotionProductionSchemeSO[] p_schemesToCraft) 
            : base(p_args, p_schemesToCraft)
        {
        }
    }
}
