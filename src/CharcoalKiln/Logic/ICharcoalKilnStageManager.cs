/*
 * An empty interface that only derives from IWorkStationStageManager.
 */
using ElleLia.VF.Settlement.Logic;

namespace ElleLia.VF.Production.CharcoalKiln.Logic
{
    public interface ICharcoalKilnStageManager : IWorkStationStageManager
    {
    }
}
