/*
 * Scene-level forge contract combining the logic manager and tick interfaces with methods to add
 * and remove bar items.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Production.Data;

namespace ElleLia.VF.Production.Forge.Logic
{
    public interface IForgeSceneManager : ILogicManager<ISceneContainer>, ITickElement
    {
        void AddBar(BarItem p_barItem);
        void RemoveBar(BarItem p_barItem);
    }
}
