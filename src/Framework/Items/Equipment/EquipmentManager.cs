/*
 * Keeps the item stacks a character holds in its two hands and the models spawned for them. Equip
 * picks a hand by item kind and asks every OnCanEquip subscriber. It then clears the hand's
 * current item through UnEquip, so that item's vetoes and events apply, spawns the new model on
 * the slot's bone and raises OnEquipped. UnEquip finds the slot holding the item and raises
 * OnBeforeUnequipped before clearing it and OnUnequipped after. Saving stores each hand's item ID
 * and guid, which loading resolves through the inventory manager of the same container.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Construction.Data;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Equipment.Data;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Save.Logic;
using UnityEngine;
using UnityEngine.Analytics;
using Object = UnityEngine.Object;

namespace ElleLia.VF.Items.Inventory.Equipment.Logic
{
    /// <summary>
    /// The two hands of a character. Tools go to the hand, other items (e.g. a bar held in pliers) to the second hand.
    /// Equipping and unequipping happen only when every OnCanEquip / OnCanUnEquip subscriber allows it.
    /// </summary>
    public interface IEquipmentObjectManager
    {
        /// <summary>
        /// These Func events can hold several subscribers; AllAllow calls each one separately,
        /// because invoking the combined delegate would return only the last result.
        /// </summary>
        event Func<Item, bool> OnCanEquip;
        event Func<Item, bool> OnCanUnEquip;
        event Action<EquipmentSlot> OnEquipped;
        event Action<EquipmentSlot> OnBeforeUnequipped;
        event Action<EquipmentSlot, Item> OnUnequipped;

        bool Equip(ItemStack p_stack);

        /// <param name="p_force">ignores the OnCanUnEquip vetoes</param>
        /// <param name="p_destroyModel">destroys the item's model (false: leaves it where it is)</param>
        bool UnEquip(Item p_item, bool p_force = false, bool p_destroyModel = true);

        T GetItemInHand<T>() where T : Item;
        T GetItemInSecondHand<T>() where T : Item;
        Item GetItemInSecondHand();
        EquipmentSlot GetSecondHandSlot();
    }

    public interface IEquipmentPlayerManager : IEquipmentObjectManager
    {
        /// <param name="p_toSecondHand">into the second hand instead of the item's own hand</param>
        bool EquipWithAnimation(ItemStack p_stack, bool p_toSecondHand = false);
        bool UnEquipWithAnimation(ItemStack p_stack);

        /// <summary>Hides both hands' models, or shows the hand's (and the second hand's if p_includeSecondHand).</summary>
        void ToggleToolsInHands(bool p_visible, bool p_includeSecondHand = false);

        /// <summary>Puts the second hand's model back on its bone (after a station borrowed it).</summary>
        void ResetToBoneSecondHandSlot();
    }

    public class EquipmentObjectManager : LogicManager<IObjectContainer>, IEquipmentObjectManager, ISavable
    {
        public const string SAVE_REGISTER_ID = "equipment";

        public event Func<Item, bool> OnCanEquip;
        public event Func<Item, bool> OnCanUnEquip;
        public event Action<EquipmentSlot> OnEquipped;
        public event Action<EquipmentSlot> OnBeforeUnequipped;
        public event Action<EquipmentSlot, Item> OnUnequipped;

        /// <summary>
        /// Protected so the player manager can target a hand directly through the two-argument
        /// Equip.
        /// </summary>
        protected readonly EquipmentSlot HandSlot;
        protected readonly EquipmentSlot SecondHandSlot;
        private readonly Gender _gender;
        private readonly bool _isPlayer;

        public string SaveRegisterID => SAVE_REGISTER_ID;
        public bool CanSaveObject => true;

        public EquipmentObjectManager(IObjectContainer p_container, Transform p_handBone, Transform p_secondHandBone, Gender p_gender, bool p_isPlayer = false)
            : base(p_container)
        {
            HandSlot = new EquipmentSlot(p_handBone);
            SecondHandSlot = new EquipmentSlot(p_secondHandBone);
            _gender = p_gender;
            _isPlayer = p_isPlayer;
        }

        /// <summary>
        /// Only a ToolItem goes to the main hand. A null stack is routed to the second hand, where
        /// the overload returns false.
        /// </summary>
        public bool Equip(ItemStack p_stack) => Equip(p_stack, p_stack?.Item is ToolItem ? HandSlot : SecondHandSlot);

        public bool UnEquip(Item p_item, bool p_force = false, bool p_destroyModel = true)
        {
            // Items are matched by reference. If the same item were in both hands, the main hand
            // would be chosen.
            var slot = HandSlot.HasItem && HandSlot.ItemStack.Item == p_item ? HandSlot
                : SecondHandSlot.HasItem && SecondHandSlot.ItemStack.Item == p_item ? SecondHandSlot : null;
            // Forcing skips only the vetoes; an item that is in neither hand still returns false.
            if (slot == null || (!p_force && !AllAllow(OnCanUnEquip, p_item)))
            {
                return false;
            }

            OnBeforeUnequipped?.Invoke(slot);
            // When the model is kept, the slot still forgets it below, so the caller becomes
            // responsible for that GameObject.
            if (p_destroyModel && slot.GO != null)
            {
                Object.Destroy(slot.GO);
            }

            slot.GO = null;
            slot.ItemStack = null;
            OnUnequipped?.Invoke(slot, p_item);
            return true;
        }

        public T GetItemInHand<T>() where T : Item => HandSlot.ItemStack?.Item as T;

        public T GetItemInSecondHand<T>() where T : Item => SecondHandSlot.ItemStack?.Item as T;

        public Item GetItemInSecondHand() => SecondHandSlot.ItemStack?.Item;

        public EquipmentSlot GetSecondHandSlot() => SecondHandSlot;

        // The items in the hands, by their ID and guid; loaded after the inventory, the hand first (the pliers hold the bar).
        public void Save(ISaveRegisterController p_register)
        {
            // An empty hand is saved as ID 0 with a null guid.
            p_register.SetValue(0, HandSlot.ItemStack?.Item.ID.Value ?? 0ul);
            p_register.SetValue(1, HandSlot.ItemStack?.Item.Guid.ToString());
            p_register.SetValue(2, SecondHandSlot.ItemStack?.Item.ID.Value ?? 0ul);
            p_register.SetValue(3, SecondHandSlot.ItemStack?.Item.Guid.ToString());
        }

        public void Load(ILoadRegisterController p_register)
        {
            var inventory = Container.GetElement<IInventoryObjectManager>(true);
            // The explicit-slot overload restores each item to the hand it was saved in,
            // regardless of the item-kind routing; a null stack from the lookup makes Equip return
            // false.
            Equip(inventory.GetStack(p_register.GetValue<ulong>(0), p_register.GetValue<string>(1)), HandSlot);
            Equip(inventory.GetStack(p_register.GetValue<ulong>(2), p_register.GetValue<string>(3)), SecondHandSlot);
        }

        protected bool Equip(ItemStack p_stack, EquipmentSlot p_slot)
        {
            // Vetoes are asked before the current item is removed, so a refusal leaves the slot
            // untouched.
            if (p_stack?.Item == null || !AllAllow(OnCanEquip, p_stack.Item))
            {
                return false;
            }

            // The current item is removed without forcing. If its OnCanUnEquip subscribers refuse,
            // the new item is not equipped and the old one stays.
            if (p_slot.HasItem && !UnEquip(p_slot.ItemStack.Item))
            {
                return false;
            }

            p_slot.ItemStack = p_stack;
            // Items that are not IEquippableItem, or that have no model, are still held in the
            // slot, just without a GO.
            var prefab = (p_stack.Item as IEquippableItem)?.EquippableData?.GetPrefab(_gender, _isPlayer);
            if (prefab != null)
            {
                p_slot.GO = Object.Instantiate(prefab, p_slot.Bone);
                // Resets the local pose so the model sits at the bone's origin.
                p_slot.GO.transform.SetLocalPositionAndRotation(Vector3.zero, Quaternion.identity);
            }

            OnEquipped?.Invoke(p_slot);
            return true;
        }

        private static bool AllAllow(Func<Item, bool> p_vetoes, Item p_item)
        {
            if (p_vetoes == null)
            {
                return true;
            }

            // Stops at the first subscriber that returns false; later subscribers are not called.
            foreach (Func<Item, bool> veto in p_vetoes.GetInvocationList())
            {
                if (!veto(p_item))
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>The player's hands. There is no hand animator here: the "WithAnimation" calls act at once.</summary>
    public class EquipmentPlayerManager : EquipmentObjectManager, IEquipmentPlayerManager
    {
        public EquipmentPlayerManager(IObjectContainer p_container, Transform p_handBone, Transform p_secondHandBone, Gender p_gender)
            : base(p_container, p_handBone, p_secondHandBone, p_gender, true)
        {
        }

        public bool EquipWithAnimation(ItemStack p_stack, bool p_toSecondHand = false)
        {
            // Without p_toSecondHand, the item-kind routing of Equip decides the hand.
            return p_toSecondHand ? Equip(p_stack, SecondHandSlot) : Equip(p_stack);
        }

        /// <summary>
        /// A null stack returns false without calling UnEquip.
        /// </summary>
        public bool UnEquipWithAnimation(ItemStack p_stack) => p_stack != null && UnEquip(p_stack.Item);

        public void ToggleToolsInHands(bool p_visible, bool p_includeSecondHand = false)
        {
            HandSlot.GO?.SetActive(p_visible);
            // Hiding always hides both hands. Showing affects the second hand only when asked:
            // (true, false) shows the main hand and leaves the second hand as it was.
            if (!p_visible || p_includeSecondHand)
            {
                SecondHandSlot.GO?.SetActive(p_visible);
            }
        }

        public void ResetToBoneSecondHandSlot()
        {
            if (SecondHandSlot.GO == null)
            {
                return;
            }

            // Passing false for worldPositionStays, followed by a zero local pose, snaps the model
            // back onto the bone.
            SecondHandSlot.GO.transform.SetParent(SecondHandSlot.Bone, false);
            SecondHandSlot.GO.transform.SetLocalPositionAndRotation(Vector3.zero, Quaternion.identity);
        }
    }
}
