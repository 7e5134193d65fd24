/*
 * Holds the state of the tanner's cauldron panel controller. Sounds, camera, fuel database, input
 * manager and the popup's selection holder are readonly and fixed at construction. The player
 * managers, the view parts of the fuel area and popup, the animation flag and the stage manager
 * can be set after it.
 */
using ElleLia.Core.Input.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Movement.Logic;
using ElleLia.VF.Production.Logic;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using ElleLia.VF.UI.Presentation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation
{
    public partial class TannersCauldronUiPanelController
    {
        private readonly TannersCauldronUISFXCollection _sfxCollection;
        private readonly Camera _currentCamera;
        /// <summary>
        /// The readonly holder object is kept for the controller's lifetime, and its content lives
        /// in the nested class below.
        /// </summary>
        private readonly SelectedFuelPopupResource _selectedFuelPopupResource;
        private readonly WorkStationFuelResourceDatabaseSO _fuelResourceDatabase;
        private readonly IInputSceneManager _inputSceneManager;

        private IMovementPlayerManager _movementPlayerManager;
        private IInventoryObjectManager _inventoryPlayerManager;
        private IWorkStationUserPlayerManager _userPlayerManager;
        private HUDPanelController _hudController;
        private IWorkStationUserObjectManager _workStationUserManager;

        private TannersCauldronResourceButton[] _buttons;
        private Button _takeFuelButton;
        private Button _selectFuelButton;
        private Image _fuelIcon;
        private Image _emptyFuelIcon;
        private Image _fuelFill;
        private TextMeshProUGUI _fuelAmount;
        private GameObject _popupGO;
        private Button _confirmPopupButton;
        private Button _cancelPopupButton;

        /// <summary>
        /// This flag can be read to tell whether an action animation is running.
        /// </summary>
        private bool _onActionAnimation;
        private TannersCauldronStageManager _stageManager;

        private partial class SelectedFuelPopupResource
        {
            private ItemSchemeSO _item;
            private int _amount;
        }
    }
}
