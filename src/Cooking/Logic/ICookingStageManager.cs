using ElleLia.VF.Settlement.Logic;

namespace ElleLia.VF.Production.Cooking.Logic
{
    // A cooking stage (the real-time crafting variant and, through it, the campfire's process stage).
    public interface ICookingStageManager : IWorkStationStageManager
    {
    }
}
