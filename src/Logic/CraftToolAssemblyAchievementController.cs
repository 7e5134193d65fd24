/*
 * Binds the generic production achievement logic to tool assembly schemes and stage managers,
 * passing the schemes to track straight to the base class.
 */
using ElleLia.VF.Achievements.Logic;
using ElleLia.VF.Production.Data;

namespace ElleLia.VF.Production.Logic
{
    public class CraftToolAssemblyAchievementController : ProductionAchievementController<ToolAssemblySchemeSO, ToolAssemblyStageManager>
    {
        public CraftToolAssemblyAchievementController(AchievementControllerArgs p_args, ToolAssemblySchemeSO[] p_schemesToCraft) : base(p_args, p_schemesToCraft)
        {

        }
    }
}
