/*
 * Radial menu entry for the forge, holding a display name, an icon and optionally an ItemStack.
 * The name-and-icon constructor leaves ItemStack null, while the stack constructor takes both from
 * the stack's item. Description is always empty, so HasDescription is false, and each instance
 * gets a fresh GUID.
 */
using System;
using ElleLia.VF.Construction.Presentation;
using ElleLia.VF.Items.Data;
using UnityEngine;

namespace ElleLia.VF.Production.Presentation
{
    internal class ForgeRadialElement : IConstructionUIElement
    {
        public string Name { get; }
        public Sprite Icon { get; }
        public ItemStack ItemStack { get; }
        public string GUID { get; } = Guid.NewGuid().ToString();
        public bool HasDescription => !string.IsNullOrEmpty(Description);
        public string Description { get; } = "";
        public ConstructionMenuBlockerDefinitionSO AvailabilityBlockerDefinition => null;

        public ForgeRadialElement(string p_name, Sprite p_icon)
        {
            Name = p_name;
            Icon = p_icon;
        }

        public ForgeRadialElement(ItemStack p_itemStack) : this(p_itemStack.Item.Name, p_itemStack.Item.Icon)
        {
            ItemStack = p_itemStack;
        }
    }
}
