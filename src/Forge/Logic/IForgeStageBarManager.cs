/*
 * Contract for one forge slot holding a bar: interaction and saving come from the base interfaces,
 * plus inserting a bar with a heat time, clearing, ticking by efficiency, returning the bar and a
 * picked event.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Detection.Data;
using ElleLia.VF.Interaction.Logic;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Save.Logic;

namespace ElleLia.VF.Production.Forge.Logic
{
    public interface IForgeStageBarManager : IInteractableObjectManager, ISavableObjectManager
    {
        BarItem Bar { get; }
        
        bool IsEmpty { get; }
        
        event Action<IForgeStageBarManager> OnPicked;

        void Insert(BarItem p_barItem, float p_heatTime);
        
        void Clear();

        void Tick(float p_efficiency);
        
        void ReturnBarToInstigator();
    }
}
