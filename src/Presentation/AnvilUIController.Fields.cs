/*
 * Holds the state of the anvil panel controller and its constructor. The constructor takes the
 * sound collection, fetches the input manager from the scene container and caches the main camera.
 * The readonly fields are fixed there. The view parts, the scheme and category lists, and the user
 * and stage managers are left for the rest of the class to fill.
 */
using System.Collections.Generic;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.UI.Data;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Production.Logic;
using ElleLia.VF.Settlement.Logic;
using ElleLia.VF.UI.Presentation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation
{
    public partial class AnvilUIController
    {
        private readonly AnvilUISFXCollection _sfxCollection;
        private readonly IInputSceneManager _inputSceneManager;
        private readonly Camera _currentCamera;

        /// <summary>
        /// These lists are readonly as references, but their contents can still be filled and
        /// cleared.
        /// </summary>
        private readonly List<AnvilPresentation.Schemes> _schemes = new List<AnvilPresentation.Schemes>();
        private readonly List<AnvilPresentation.Categories> _categories = new List<AnvilPresentation.Categories>();

        private HUDPanelController _hudController;
        private Image _barIcon;
        private TextMeshProUGUI _barName;
        private TextMeshProUGUI _barText;
        private AnvilPresentation.Information _information;
        private AnvilPresentation.Requirements _requirements;
        private Button _craftButton;
        private AnvilPresentation.RenderModel _renderModel;
        private UiElement _rightColumn;

        private IWorkStationUserObjectManager _workStationUserManager;
        private AnvilStageManager _anvilManager;
        private AnvilSchemeUI _selectedSchemeUI;

        /// <summary>
        /// The base constructor runs first, so SceneContainer and IsActive are already set when the
        /// lines below use them.
        /// </summary>
        public AnvilUIController(ref PanelControllerBaseData p_baseData, AnvilUISFXCollection p_sfxCollection) : base(ref p_baseData)
        {
            _sfxCollection = p_sfxCollection;
            _inputSceneManager = SceneContainer.GetElement<IInputSceneManager>(true);
            // Camera.main is read once. It is null if no enabled camera is tagged MainCamera at
            // this moment, and a camera tagged later is not picked up.
            _currentCamera = Camera.main;
            // As the grindstone panel: the UI input (Escape) is live while the panel is open.
            _inputSceneManager.EnableUiInput += () => IsActive;
        }
    }
}
