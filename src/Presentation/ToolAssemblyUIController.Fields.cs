/*
 * Holds the state of the tool assembly panel controller. Input, audio, work-station manager and
 * scroll sensitivity are readonly and fixed at construction. The presentation parts, view parts,
 * config, stage manager and camera are plain fields that can be set after it.
 */
using ElleLia.Core.Audio.Logic;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.UI.Data;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Production.Logic;
using ElleLia.VF.Settlement.Logic;
using ElleLia.VF.UI.Presentation;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation
{
    public partial class ToolAssemblyUIController
    {
        private readonly IInputSceneManager _inputSceneManager;
        private readonly ISceneAudioManager _audioManager;
        private readonly IWorkStationsSceneManager _workStationsSceneManager;
        /// <summary>
        /// Because this is readonly, the scroll sensitivity cannot change after construction.
        /// </summary>
        private readonly float _scrollSensitivity;

        private ToolAssemblyPresentation.Schemes _schemes;
        private ToolAssemblyPresentation.Render _render;
        private ToolAssemblyPresentation.Summary _summary;
        private ToolAssemblyPresentation.Categories _categories;
        private Button _craftButton;
        private UiElement _progressElement;
        private Image _progressFill;
        private CanvasGroup _hideableGroup;
        private CanvasGroup _leftPanelBackground;

        private IWorkStationUserObjectManager _workStationUserManager;
        private HUDPanelController _hudController;
        private ToolAssemblyStageConfigSO _config;
        private ToolAssemblyStageManager _stageManager;
        /// <summary>
        /// Unlike in the other station panels, the camera here is not readonly and can be
        /// reassigned after construction.
        /// </summary>
        private Camera _currentCamera;
    }
}
