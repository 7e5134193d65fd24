using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Items.Data;
using TMPro;
using UnityEngine;

namespace ElleLia.VF.Construction.Presentation
{
    /// <summary>An entry of the construction radial menu.</summary>
    public interface IConstructionUIElement
    {
        string Name { get; }
        Sprite Icon { get; }
        string GUID { get; }
        bool HasDescription { get; }
        string Description { get; }
        ConstructionMenuBlockerDefinitionSO AvailabilityBlockerDefinition { get; }
    }

    /// <summary>An entry that opens a group, or leaves the menu when ExitTab.</summary>
    public interface IConstructionUITab : IConstructionUIElement
    {
        ConstructionUIGroupSO RelatedGroup { get; }
        bool ExitTab { get; }
    }

    /// <summary>The entries shown together in the radial menu.</summary>
    public interface IConstructionUIGroup
    {
        IConstructionUIElement[] Elements { get; }
        string GUID { get; }
    }

    /// <summary>Handles the entries of the radial menu that it knows (describes them, tells their availability, acts on a click).</summary>
    public interface IConstructionRadialMenuController
    {
        void Initialize(ISceneContainer p_container, Action p_hideRadialMenu, ItemSchemeSO[] p_ignoreItemSchemes);

        bool SetupBlueprintDescription(IConstructionUIElement p_uiBlueprint, TextMeshProUGUI p_resourceTitle,
            Transform p_descResourceGroup, Transform p_resourcesImagesGroup, TextMeshProUGUI p_descriptionTitle,
            TextMeshProUGUI p_descriptionText);

        bool IsAvailable(IConstructionUIElement p_uiBlueprint);

        bool HandleUIBlueprintClick(IConstructionUIElement p_uiBlueprint);
    }

    /// <summary>A condition that makes construction entries unavailable.</summary>
    public class ConstructionMenuBlockerDefinitionSO : ScriptableObject
    {
    }

    /// <summary>A group of the construction menu, opened by a tab.</summary>
    public class ConstructionUIGroupSO : ScriptableObject
    {
    }

    /// <summary>The tab that leaves the radial menu.</summary>
    [CreateAssetMenu(menuName = "UI/Construction/Construction UI Data")]
    public class ConstructionUIDataSO : ScriptableObject
    {
        [SerializeReference] private IConstructionUITab _defaultExitTab;

        public IConstructionUITab DefaultExitTab => _defaultExitTab;
    }

    /// <summary>
    /// The construction radial menu. When it opens it asks its providers (OnGetConstructionGroup) for the
    /// group to show; a selected entry goes to the first radial-menu controller that handles it.
    /// </summary>
    public class ConstructionUIController : PanelController
    {
        private readonly IConstructionRadialMenuController[] _radialMenuControllers;

        public ConstructionUIDataSO UIData { get; }
        public IConstructionUIGroup CurrentGroup { get; private set; }

        public event Func<IConstructionUIGroup> OnGetConstructionGroup;

        public ConstructionUIController(ref PanelControllerBaseData p_baseData, ConstructionUIDataSO p_uiData,
            IConstructionRadialMenuController[] p_radialMenuControllers) : base(ref p_baseData)
        {
            UIData = p_uiData;
            _radialMenuControllers = p_radialMenuControllers;
        }

        public override void OnStart()
        {
            foreach (var controller in _radialMenuControllers)
            {
                controller.Initialize(SceneContainer, () => ShowHidePanel(false), new ItemSchemeSO[0]);
            }
        }

        public override void PreActivationLogic()
        {
            CurrentGroup = null;
            if (OnGetConstructionGroup != null)
            {
                foreach (Func<IConstructionUIGroup> provider in OnGetConstructionGroup.GetInvocationList())
                {
                    CurrentGroup = provider();
                    if (CurrentGroup != null)
                    {
                        break;
                    }
                }
            }

            SetCursorAvailability(true);
        }

        public override void DeactivationLogic()
        {
            CurrentGroup = null;
            SetCursorAvailability(false);
        }

        public void SelectElement(IConstructionUIElement p_element)
        {
            if (p_element is IConstructionUITab { ExitTab: true })
            {
                ShowHidePanel(false);
                return;
            }

            foreach (var controller in _radialMenuControllers)
            {
                if (controller.IsAvailable(p_element) && controller.HandleUIBlueprintClick(p_element))
                {
                    return;
                }
            }
        }
    }

    [CreateAssetMenu(menuName = "UI/Construction/Construction UI Controller Scheme")]
    public class ConstructionUIControllerSchemeSO : PanelControllerSchemeSO
    {
        [SerializeField] private ConstructionUIDataSO _uiData;
        [SerializeReference] private IConstructionRadialMenuController[] _radialMenuControllers = new IConstructionRadialMenuController[0];

        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
        {
            return new ConstructionUIController(ref p_baseData, _uiData, _radialMenuControllers);
        }
    }
}
