/*
 * Workstation stage contract adding an event that carries the crafted scheme, with the scheme type
 * constrained to WorkStationItemSchemeSO or a subclass.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Detection.Data;
using ElleLia.VF.Interaction.Logic;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;

namespace ElleLia.VF.Production.Logic
{
    public interface IWorkStationAchievementStage<TScheme> : IWorkStationStageManager where TScheme : WorkStationItemSchemeSO
    {
        event Action<TScheme> OnSchemeCrafted;
    }
}
