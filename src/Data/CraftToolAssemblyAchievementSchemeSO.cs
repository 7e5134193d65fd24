/*
 * Defines a creatable asset for an achievement that tracks crafting particular tool assemblies,
 * and hands its configured schemes to a matching controller.
 */
using ElleLia.VF.Achievements.Data;
using ElleLia.VF.Achievements.Logic;
using ElleLia.VF.Production.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Data
{
    [CreateAssetMenu(menuName = "Schemes/Production/Craft Tool Assembly Achievement")]
    public class CraftToolAssemblyAchievementSchemeSO : AchievementSchemeSO
    {
        [SerializeField] private ToolAssemblySchemeSO[] _schemesToCraft;

        /// <summary>
        /// The serialized scheme array goes to the controller unchanged, so its contents decide
        /// which crafts count.
        /// </summary>
        protected override AchievementController OnCreateController(AchievementControllerArgs p_args)
        {
            return new CraftToolAssemblyAchievementController(p_args, _schemesToCraft);
        }
    }
}
