/*
 * Keeps track of the pliers in one hand and the bar (ingot) in the second hand for one container,
 * and sets the equipment manager's equip and unequip rules through callbacks. InitializeElement
 * resolves the managers and subscribes; DisposeElement removes those handlers and clears
 * OnItemUpdated. A bar may be equipped only while pliers are in hand, and nothing more is equipped
 * once both are held. Pliers stay in hand while a hot bar is held, and a bar can be removed only
 * when it is cold and not cooling. Removing the pliers also unequips whatever is in the second
 * hand.
 */
using System;
using ElleLia.Core.Architecture;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Helpers;
using ElleLia.VF.Construction.Data;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Equipment.Data;
using ElleLia.VF.Items.Inventory.Equipment.Logic;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Production.Forge.Logic;
using ElleLia.VF.Settlement.Logic;
using ElleLia.VF.Tutorial.Notes.Logic;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace ElleLia.VF.Production.Logic
{
    public class ProductionObjectManager : LogicManager<IObjectContainer>, IProductionObjectManager
    {
        public event Action OnItemUpdated; 
        
        protected ProductionSceneConfigSO SceneConfig;
        protected IEquipmentPlayerManager EquipmentManager;
        protected IInventoryObjectManager InventoryManager;
        private ITutorialNotesSceneManager _notesManager;
        
        private BarItem _equippedIngotItem;
        private ToolItem _equippedPliersItem;        
        
        public ProductionObjectManager(IObjectContainer p_container) : base(p_container)
        {
            // Resolved in the constructor, so the category checks work before InitializeElement.
            SceneConfig = Container.Scene.ResolveFromZenject<ProductionSceneConfigSO>();
        }
        
        public virtual void InitializeElement()
        {
            _notesManager = Container.Scene.GetElement<ITutorialNotesSceneManager>(true);
            InventoryManager = Container.GetElement<IInventoryObjectManager>(true);
            EquipmentManager = Container.GetElement<IEquipmentPlayerManager>(true);
            EquipmentManager.OnEquipped  += EquippingItemHandler;
            EquipmentManager.OnBeforeUnequipped  += UnequippingItemHandler;
            EquipmentManager.OnUnequipped += UnequippedItemHandler;
            EquipmentManager.OnCanEquip  += CanEquipHandler;
            EquipmentManager.OnCanUnEquip += CanUnEquipHandler;
        }

        public virtual void DisposeElement()
        {
            OnItemUpdated = null;
            EquipmentManager.OnEquipped  -= EquippingItemHandler;
            EquipmentManager.OnBeforeUnequipped -= UnequippingItemHandler;
            EquipmentManager.OnUnequipped -= UnequippedItemHandler;
            EquipmentManager.OnCanEquip  -= CanEquipHandler;
            EquipmentManager.OnCanUnEquip -= CanUnEquipHandler;
        }
        
        #region Common

        /// <summary>
        /// This doubles as a cache refresh: a match stores the tool in _equippedPliersItem. No tool
        /// or a non-pliers tool returns false but leaves the cached value as it was.
        /// </summary>
        public bool IsPliersEquipped()
        {
            var tool = EquipmentManager.GetItemInHand<ToolItem>();
            if (tool == null)
                return false;

            var result = tool.ItemCategory == SceneConfig.PliersCategory;
            if (result)
            {
                _equippedPliersItem = tool;
            }

            return result;
        }
        
        /// <summary>
        /// Any bar in the second hand counts. When the hand is empty, the cached ingot is not
        /// cleared.
        /// </summary>
        public bool IsIngotEquipped()
        {
            var ingot = EquipmentManager.GetItemInSecondHand<BarItem>();
            if (ingot == null)
                return false;

            _equippedIngotItem = ingot;
            return true;
        }

        /// <summary>
        /// Returns the cached bar, which the equip handlers and IsIngotEquipped keep up to date; it
        /// can be null.
        /// </summary>
        public BarItem GetEquippedIngot()
        {
            return _equippedIngotItem;
        }

        public ToolItem GetEquippedPliers()
        {
            return _equippedPliersItem;
        }

        public ItemStack[] GetIngotsFromInventory()
        {
            return InventoryManager.GetStacks(SceneConfig.IngotsCategory);
        }
        #endregion

        #region Event
        /// <summary>
        /// With pliers and a bar both cached, every further equip is refused. Otherwise a bar needs
        /// pliers in hand (pliers held, no bar: the bar is allowed). Any other item is allowed.
        /// </summary>
        private bool CanEquipHandler(Item p_item)
        {
            if (_equippedPliersItem != null && _equippedIngotItem != null)
            {
                return false;
            }
            
            if (p_item is BarItem)
            {
                return IsPliersEquipped();
            }

            return true;
        }
        
        private bool CanUnEquipHandler(Item p_item)
        {
            // A tool with this exact ID goes through the pliers rule instead of the bar rule.
            if (p_item is ToolItem toolItem && toolItem.ID == new UlongID(1689064608628736ul))
            {
                return CanUnEquipPliers();
            }

            if (p_item is not BarItem bar) 
                return true;

            // A bar at Heat 0 that is not cooling may be removed. At Heat 0.5, or while cooling,
            // it may not.
            return bar.Heat <= 0f && !bar.IsCooling;
        }

        private void EquippingItemHandler(EquipmentSlot p_slot)
        {
            var item = p_slot.ItemStack.Item;
            if (item is BarItem barItem)
            {
                _equippedIngotItem = barItem;
                // The forge manager is optional here. Outside a forge scene, the bar is only
                // cached.
                Container.Scene.GetElement<IForgeSceneManager>()?.AddBar(barItem);
            }
            else if (item is ToolItem toolItem && item.ItemCategory == SceneConfig.PliersCategory)
            {
                _equippedPliersItem = toolItem;
                // This note stays enabled while the pliers are held. UnequippingItemHandler
                // disables it.
                _notesManager.EnableSpecialNote(SceneConfig.PliersRadialNote);
            }

            OnItemUpdated?.Invoke();
        }

        /// <summary>
        /// Runs before the item leaves the slot and clears the matching cache, so CanEquipHandler's
        /// "both held" check no longer blocks.
        /// </summary>
        private void UnequippingItemHandler(EquipmentSlot p_slot)
        {
            var item = p_slot.ItemStack.Item;
            if (item is BarItem barItem)
            {
                _equippedIngotItem = null;
            }
            else if (item is ToolItem toolItem && item.ItemCategory == SceneConfig.PliersCategory)
            {
                _equippedPliersItem = null;
                _notesManager.DisableSpecialNote(SceneConfig.PliersRadialNote);
            }
            
            OnItemUpdated?.Invoke();
        }
        
        /// <summary>
        /// After the pliers are gone, the second-hand item is unequipped with animation so a bar is
        /// not left held without them.
        /// </summary>
        private void UnequippedItemHandler(EquipmentSlot p_slot, Item p_item)
        {
            if (p_item is ToolItem && p_item.ItemCategory == SceneConfig.PliersCategory)
            {
                var secondHandSlot = EquipmentManager.GetSecondHandSlot();
                if (secondHandSlot.HasItem)
                {
                    EquipmentManager.UnEquipWithAnimation(secondHandSlot.ItemStack);
                }
            }
        }

        /// <summary>
        /// Only Heat is checked here, not IsCooling. A non-bar item in the second hand never blocks
        /// removing the pliers.
        /// </summary>
        private bool CanUnEquipPliers()
        {
            var ingotSlot = EquipmentManager.GetSecondHandSlot();
            if (ingotSlot.HasItem)
            {
                if (ingotSlot.ItemStack.Item is BarItem barItem)
                {
                    return barItem.Heat <= 0f;
                }
            }

            return true;
        }
        #endregion
    }
}
