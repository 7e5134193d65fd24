/*
 * Drives the interaction hint panel from the player's selected interactable. OnStart binds each
 * subcontroller to the panel element at its index and hides that element. OnUpdate works only when
 * the selection changes: it tears down the subcontrollers in use, then activates every one whose
 * definition ID matches the new interactable's definition. OnDispose disables the ones still in
 * use.
 */
using System.Collections.Generic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Interaction.Logic;
using UnityEngine;

namespace ElleLia.VF.Interaction.Presentation
{
    /// <summary>
    /// The interaction hint panel: each frame it follows what the player has selected and sets up the
    /// subcontrollers of the selected interactable's definition (each on its element of the view).
    /// </summary>
    public class InteractionUIController : PanelController
    {
        private readonly IInteractionSubcontroller[] _subcontrollers;
        /// <summary>
        /// The subcontrollers set up for the interactable now shown; cleared on each selection
        /// change.
        /// </summary>
        private readonly List<IInteractionSubcontroller> _active = new List<IInteractionSubcontroller>();

        private IInteractionPlayerManager _playerInteraction;
        /// <summary>
        /// The last selection handled, compared by reference so the panel is rebuilt only on
        /// change; null means nothing is shown.
        /// </summary>
        private IInteractableObjectManager _shown;

        public InteractionUIController(ref PanelControllerBaseData p_baseData, IInteractionSubcontroller[] p_subcontrollers) : base(ref p_baseData)
        {
            _subcontrollers = p_subcontrollers;
        }

        public override void OnStart()
        {
            _playerInteraction = SceneContainer.Project.Player.GetElement<IInteractionPlayerManager>(true);
            foreach (var subcontroller in _subcontrollers)
            {
                var element = PanelReferences.PanelElements[subcontroller.InteractionUIPanelIndex];
                subcontroller.Initialize(element, SceneContainer);
                // Hidden until a matching interactable is selected.
                element.gameObject.SetActive(false);
            }
        }

        public override void OnUpdate()
        {
            // If no player interaction manager was found, the selection reads as null and the
            // panel stays empty.
            var selected = _playerInteraction?.SelectedInteractable;
            if (selected == _shown)
            {
                return;
            }

            foreach (var subcontroller in _active)
            {
                subcontroller.Disable();
                PanelReferences.PanelElements[subcontroller.InteractionUIPanelIndex].gameObject.SetActive(false);
            }

            _active.Clear();
            _shown = selected;
            // _shown is recorded before this check, so an interactable without a definition leaves
            // the panel empty and is not checked again until the selection changes.
            if (selected?.InteractionDefinition == null)
            {
                return;
            }

            foreach (var subcontroller in _subcontrollers)
            {
                // More than one subcontroller can match the same definition; each one shows on its
                // own element.
                if (subcontroller.InteractionDefinitionID == selected.InteractionDefinition.ElementID.Value)
                {
                    PanelReferences.PanelElements[subcontroller.InteractionUIPanelIndex].gameObject.SetActive(true);
                    // The element is shown first, and Setup gets a default RaycastHit because the
                    // panel has no hit data.
                    subcontroller.Setup(selected, default);
                    _active.Add(subcontroller);
                }
            }
        }

        public override void OnDispose()
        {
            // Only subcontrollers in use need disabling; the others have had no Setup since the
            // last Disable.
            foreach (var subcontroller in _active)
            {
                subcontroller.Disable();
            }

            _active.Clear();
        }
    }

    [CreateAssetMenu(menuName = "UI/Interaction/Interaction UI Controller Scheme")]
    public class InteractionUIControllerSchemeSO : PanelControllerSchemeSO
    {
        [SerializeReference] private IInteractionSubcontroller[] _subcontrollers = new IInteractionSubcontroller[0];

        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
        {
            // Every controller this scheme creates receives this same array, so they share its
            // subcontroller instances.
            return new InteractionUIController(ref p_baseData, _subcontrollers);
        }
    }
}
