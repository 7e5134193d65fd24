/*
 * Handles clicks in the forge radial menu by swapping the player's second-hand equipment for the
 * clicked ingot stack. Blueprint descriptions are never set up, since that call returns false, and
 * every entry reports itself as available.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Construction.Presentation;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Equipment.Data;
using ElleLia.VF.Items.Inventory.Equipment.Logic;
using TMPro;
using UnityEngine;

namespace ElleLia.VF.Production.Presentation
{
    public class ForgeRadialBlueprintController : IConstructionRadialMenuController
    {
        private ISceneContainer _sceneContainer;
        private IEquipmentPlayerManager _playerEquipmentManager;
        private Action _hideRadialMenu;

        public void Initialize(ISceneContainer p_container, Action p_hideRadialMenu, ItemSchemeSO[] p_ignoreItemSchemes)
        {
            _sceneContainer = p_container;
            _hideRadialMenu = p_hideRadialMenu;
            // Resolves the player's equipment manager once; HandleUIBlueprintClick depends on it
            // being set.
            _playerEquipmentManager = _sceneContainer.Project.Player.GetElement<IEquipmentPlayerManager>(true);
        }

        public bool SetupBlueprintDescription(IConstructionUIElement p_uiBlueprint, TextMeshProUGUI p_resourceTitle,
            Transform p_descResourceGroup, Transform p_resourcesImagesGroup, TextMeshProUGUI p_descriptionTitle,
            TextMeshProUGUI p_descriptionText)
        {
            return false;
        }

        public bool IsAvailable(IConstructionUIElement p_uiBlueprint)
        {
            return true;
        }

        /// <summary>
        /// Only ForgeRadialElement entries are handled; anything else returns false without
        /// touching the menu or equipment. The menu is hidden first, then any item in the
        /// second-hand slot is unequipped before the chosen stack is equipped, both with animation.
        /// </summary>
        public bool HandleUIBlueprintClick(IConstructionUIElement p_uiBlueprint)
        {
            if (p_uiBlueprint is not ForgeRadialElement t_element)
            {
                return false;
            }
            _hideRadialMenu();
            
            EquipmentSlot t_currentSlot = _playerEquipmentManager.GetSecondHandSlot();

            if (t_currentSlot.ItemStack != null)
            {
                _playerEquipmentManager.UnEquipWithAnimation(t_currentSlot.ItemStack);
            }
            _playerEquipmentManager.EquipWithAnimation(t_element.ItemStack, true);
            return true;
        }
    }
}
