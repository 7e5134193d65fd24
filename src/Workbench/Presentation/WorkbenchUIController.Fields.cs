/*
 * Holds the state of the main workbench panel controller. Input, cost label, sounds and camera are
 * readonly and fixed at construction. The managers, the left and right panel controllers, the
 * summary, the view parts and the stage manager can be assigned after it.
 */
using ElleLia.Core.Input.Logic;
using ElleLia.Core.UI.Data;
using ElleLia.VF.Production.Workbench.Logic;
using ElleLia.VF.Settlement.Logic;
using ElleLia.VF.UI.Presentation;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Workbench.Presentation
{
    public partial class WorkbenchUIController
    {
        private readonly IInputSceneManager _inputSceneManager;
        /// <summary>
        /// A localized string whose text is looked up for the current locale, used as the label for
        /// the cost.
        /// </summary>
        private readonly LocalizedString _costLabel;
        private readonly WorkbenchUISFXCollection _sfxCollection;
        private readonly Camera _currentCamera;

        private IWorkStationsSceneManager _workStationsSceneManager;
        /// <summary>
        /// Unlike the other station panels, which use the object-user manager interface, this one
        /// holds the player-user manager.
        /// </summary>
        private IWorkStationUserPlayerManager _workStationUserManager;

        private Summary _summaryPanelController;
        private WorkbenchLeftUIController _leftPanelController;
        private WorkbenchRightUIController _rightPanelController;
        private Image _itemsBackground;
        private HUDPanelController _hudController;
        private TextMeshProUGUI _craftLabelText;
        private UiElement _progressElement;
        private Image _progressFill;
        private TextMeshProUGUI _costText;

        private WorkbenchStageManager _workbenchManager;
    }
}
