/*
 * Object-level production contract reporting whether pliers or an ingot are equipped, returning
 * the equipped items and inventory ingots, and raising OnItemUpdated, with initialize and dispose
 * hooks.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Construction.Data;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.Data;

namespace ElleLia.VF.Production.Logic
{
    public interface IProductionObjectManager : ILogicManager<IObjectContainer>, IInitializeElement, IDisposeElement
    {
        bool IsPliersEquipped();
        bool IsIngotEquipped();

        event Action OnItemUpdated;
        
        ItemStack[]  GetIngotsFromInventory();
        BarItem      GetEquippedIngot();
        ToolItem     GetEquippedPliers();
    }
}
