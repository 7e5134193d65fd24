/*
 * Holds the state of the herbal station panel controller. The readonly fields (sounds, camera,
 * audio, item database, scene managers and slot lists) are fixed at construction. The view parts,
 * the tooltip, the selected slot and the per-user managers are plain fields that the rest of the
 * class can assign later.
 */
using System.Collections.Generic;
using ElleLia.Core.Audio.Logic;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Movement.Logic;
using ElleLia.VF.Production.Logic;
using ElleLia.VF.Settlement.Logic;
using ElleLia.VF.UI.Presentation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation
{
    public partial class HerbalStationUiPanelController
    {
        private readonly HerbalStationUiPanelSFXCollection _sfxCollection;
        private readonly Camera _currentCamera;
        private readonly ISceneAudioManager _audioManager;
        private readonly ItemsDatabaseSO _itemsDatabase;
        private readonly IWorkStationsSceneManager _workStationsSceneManager;
        private readonly IInputSceneManager _inputSceneManager;
        /// <summary>
        /// Readonly fixes only the list objects. Their slot entries can still be added and removed.
        /// </summary>
        private readonly List<HerbalProcessSlotRef> _processSlots;
        private readonly List<HerbalIngredientSlotRef> _ingredientSlots;

        private HUDPanelController _hudController;
        private IMovementPlayerManager _playerMovementManager;
        private IInventoryObjectManager _inventoryPlayerManager;
        private IWorkStationUserObjectManager _workStationUserManager;

        private TextMeshProUGUI _potionName;
        private TextMeshProUGUI _potionDesc;
        private Image _blockerImage;
        private Button _processButton;
        private TooltipController _itemInfoTooltip;

        /// <summary>
        /// This may be null while no process slot has been chosen, since nothing here sets it.
        /// </summary>
        private HerbalProcessSlotRef _selectedProcessSlot;
        private HerbalStageManager _stageManager;
    }
}
