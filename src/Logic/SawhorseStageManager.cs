/*
 * Runs a sawhorse work station stage: a player places a carried large resource on it, saws it into
 * pieces over one or more animated actions, or lifts it back off while it is still whole. Starting
 * checks choose between place/take (command index 0) and sawing (any other command, with holding
 * meaning saw everything). Place and take finish at once, while sawing shows the saw and hooks the
 * player's animation events. The action event turns visible element objects into loose pieces, and
 * the animation end exits the process. The empty/full flags and element visibility go to and from
 * a save register.
 */
using System;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Log;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Interaction.Data;
using ElleLia.VF.Interaction.Logic;
using ElleLia.VF.Items.Inventory.Equipment.Logic;
using ElleLia.VF.LargeResources.Logic;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Save.Logic;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.VFX;

namespace ElleLia.VF.Production.Logic
{
    public class SawhorseStageManager : WorkStationStageManager, ISavableObjectManager
    {
        private readonly SawhorseStageData _data;
        private readonly GameObject _sawGO;
        
        /// <summary>
        /// Holds the user captured when sawing starts, so the self-removing animation handlers
        /// unsubscribe from the same user they were added to.
        /// </summary>
        protected IWorkStationUserPlayerManager _cachedPlayerUser;
        
        /// <summary>
        /// True only while every element is still uncut after placing; cutting any piece clears it,
        /// which blocks taking the object back.
        /// </summary>
        private bool _isFull;
        /// <summary>
        /// Starts empty, since nothing sits on the sawhorse until a resource is placed.
        /// </summary>
        private bool _isEmpty = true;
        
        /// <summary>
        /// Set by the starting check: _wantsToSawOne sends OnStartInteract to sawing instead of
        /// place/take, and _wantsToSawAllInOnce makes CreateResources continue past the first
        /// piece.
        /// </summary>
        private bool _wantsToSawOne;
        private bool _wantsToSawAllInOnce;
        
        public string SaveRegisterID => "3bbcefcf-747d-41df-948a-9145f4967e25";
        public bool CanSaveObject => true;
        
        public event Action OnSaw;

        public SawhorseStageManager(IObjectContainer p_container, WorkStationStageConfigSO p_config,
            SawhorseStageData p_data, WorkStationStageData p_stageData, GameObject p_sawGO) :
            base(p_container, p_config, p_stageData)
        {
            _data = p_data;
            _sawGO = p_sawGO;
            
            // The dust effect starts off; VfxAnimationActionHandler then flips it on each VFX
            // animation event.
            _data.CuttingDustVfx.SetBool("IsActive", false);
        }

        /*
         * Interface
         */
        
        protected override void OnInitialized()
        {
            OnStarted += _ => false;

            // Hides the element group and saw and makes every element piece visible before any
            // interaction.
            ResetElements();
            OnStarting += CheckPlayerInteraction;
            OnStarting += CanInteractWhenEmpty;
            
            InteractionDefinition = GetInteractionDefinition();
            // The interaction is left open so the stage ends it itself, either right after
            // place/take or once the saw animation has finished.
            _autoExitInteraction = false;
        }

        protected override void OnDisposed()
        {
        }

        protected override void OnProcess()
        {
            HandleSawObject();
        }

        protected override void OnExitProcess()
        {
            // Hides the saw and closes the interaction itself, since _autoExitInteraction is off.
            _sawGO.SetActive(false);
            ExitInteraction();
        }

        protected override void OnStartInteract()
        {
            //Put object on sawhorse
            if (_interaction.Instigator.Container.GetElement<ILargeResourceObjectManager>(false) != null &&
                !_wantsToSawOne)
            {
                // Carrying a large-resource manager without choosing to saw means place or take,
                // which completes at once without running the process.
                HandleTakeObject();
                ExitInteraction();
                return;
            }

            User.Container.GetElement<IEquipmentPlayerManager>(true)
                .ToggleToolsInHands(false, false);
            
            // These three subscriptions are removed in OnEndInteract; the action-event and
            // animation-ended handlers also remove themselves, and in C# removing a handler that
            // is not subscribed does nothing.
            _currentPlayerUser.OnActionAnimationEnded += ActionAnimationEndedHandler;
            _currentPlayerUser.OnVfxAnimationEvent += VfxAnimationActionHandler;
            _currentPlayerUser.OnActionEvent += AnimationActionEventHandler;
            
            _cachedPlayerUser = _currentPlayerUser;
            
            // Process leads to OnProcess, which only shows the saw; the pieces are created later
            // by the animation action event.
            Process();
        }

        protected override void OnEndInteract()
        {
            var equipmentPlayerManager = User.Container.GetElement<IEquipmentPlayerManager>(true);
            
            _currentPlayerUser.OnActionAnimationEnded -= ActionAnimationEndedHandler;
            _currentPlayerUser.OnVfxAnimationEvent -= VfxAnimationActionHandler;
            _currentPlayerUser.OnActionEvent -= AnimationActionEventHandler;
            
            // Gives back the tools hidden in OnStartInteract.
            equipmentPlayerManager.ToggleToolsInHands(true, true);
        }

        protected override Interaction.Logic.Interaction CreateInteraction(IInteractionObjectManager p_instigator)
        {
            // The interaction receives the instigator's large-resource manager, which is null when
            // the instigator has none.
            return new SawhorseInteraction(p_instigator, this)
            {
                LargeResourceObjectManager = p_instigator.Container.GetElement<ILargeResourceObjectManager>(false)
            };
        }

        /*
         * Logic
         */

        private void HandleSawObject()
        {
            _sawGO.SetActive(true);
        }

        /// <summary>
        /// Handle resource (de/)placement
        /// </summary>
        private void HandleTakeObject()
        {
            // When empty the object is being placed, so the element group is shown; when taking it
            // back the group is hidden.
            _data.ElementsGroup.SetActive(_isEmpty);
            var userLargeResourcesManager =
                _interaction.Instigator.Container.GetElement<ILargeResourceObjectManager>(false);
            
            if (!_isEmpty)
            {
                // Taking is only allowed while full (see CheckPlayerInteraction); if the player
                // carries another resource type, everything is dropped before a fresh copy of the
                // object prefab is handed over.
                if (userLargeResourcesManager.CurrentType != _data.ObjectType)
                {
                    userLargeResourcesManager.DropAllResources();
                }
                
                var resource = Container.Scene
                    .InstantiatePrefabForManager<ILargeResourceInteractableManager>(_data.ObjectPrefab);
                
                userLargeResourcesManager.TakeResource(resource);
            }
            else
            {
                // Placing consumes the carried resource: it is dropped and its game object
                // destroyed, leaving only the sawhorse's element group visible.
                var resource = userLargeResourcesManager.GetResource();
                
                userLargeResourcesManager.DropResource(resource);
                UnityEngine.Object.Destroy(resource.Container.GameObject);
            }

            // Placing makes the stage full and not empty; taking makes it empty and not full.
            _isEmpty = !_isEmpty;
            _isFull = !_isEmpty;
        }

        /// <summary>
        /// Validate player decision (saw/res-action)
        /// </summary>
        private bool CheckPlayerInteraction(WorkStationStartingParameters p_startingParameters)
        {
            var playerInteractionManager = p_startingParameters.Instigator.GetElement<IInteractionPlayerManager>(true);

            // Command 0 is place/take: allowed on an empty or a full sawhorse, so a partly sawn
            // object cannot be taken back.
            if (playerInteractionManager.CommandIndex == 0)
            {
                _wantsToSawOne = false;
                _wantsToSawAllInOnce = false;
                
                return _isEmpty || _isFull;
            }
            
            // Any other command saws, which needs something on the sawhorse; holding the input
            // saws every remaining piece.
            if (!_isEmpty)
            {
                _wantsToSawOne = true;

                _wantsToSawAllInOnce = playerInteractionManager.IsHolding;
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Check if resource is valid for sawing
        /// </summary>
        private bool CanInteractWhenEmpty(WorkStationStartingParameters p_startingParameters)
        {
            var userLargeResourcesManager =
                p_startingParameters.Instigator.GetElement<ILargeResourceObjectManager>(false);

            // A loaded sawhorse always passes; an empty one requires the user to carry a resource
            // of the sawhorse's object type.
            return !_isEmpty || (
                userLargeResourcesManager.IsCarrying &&
                userLargeResourcesManager.CurrentType == _data.ObjectType);
        }

        /// <summary>
        /// Get sawing interactionDefinition
        /// </summary>
        private InteractionDefinitionSO GetInteractionDefinition()
        {
            // Fetches the sawing definition from the project's interactions database by a fixed
            // element ID.
            return Container.Scene.Project.Databases.GetElement<InteractionsDatabaseSO>(true)
                .GetElementByID(458773u, true);
        }

        /*
         * Handlers
         */
        private void AnimationActionEventHandler()
        {
            // Unsubscribed first so one interaction cuts at most once per animation action event.
            _cachedPlayerUser.OnActionEvent -= AnimationActionEventHandler;
            CreateResources();
        }

        private void ActionAnimationEndedHandler()
        {
            _cachedPlayerUser.OnActionAnimationEnded -= ActionAnimationEndedHandler;
            
            ExitProcess();
        }

        private void VfxAnimationActionHandler()
        {
            // Each VFX animation event toggles the dust, so paired events turn it on and then off.
            var dustActive = _data.CuttingDustVfx.GetBool("IsActive");
            _data.CuttingDustVfx.SetBool("IsActive",!dustActive);
        }

        /// <summary>
        /// Creates resources from sawable object
        /// </summary>
        private void CreateResources()
        {
            // Walks from the last element down to index 1 and cuts the first still-visible one;
            // index 0 is never cut alone but goes with index 1. With 4 elements cut one at a time,
            // the first cut hides 3, the next hides 2, and the third hides 1 and 0 and empties the
            // sawhorse; holding cuts 3, 2, 1 and 0 in one call.
            for (var i = _data.Elements.Length - 1; i > 0; i--)
            {
                var element = _data.Elements[i];
                
                if (!element.activeSelf) continue;
                
                CreateResourceFromElement(element);
                
                if(i == 1)
                {
                    CreateResourceFromElement(_data.Elements[0]);
                    // The last cut empties the sawhorse and makes all elements visible again under
                    // the hidden group, ready for the next placement, while _isFull stays false.
                    _isEmpty = true;
                    
                    ResetElements();
                }
                
                if (!_wantsToSawAllInOnce)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Create single resource from indexed element
        /// </summary>
        private void CreateResourceFromElement(GameObject p_element)
        {
            p_element.SetActive(false);
            // Any cut piece means the object is no longer whole.
            _isFull = false;
            
            var newRes = Container.Scene.InstantiatePrefab(_data.ElementPrefab);
            // Detached so the piece keeps the element's world pose independently of the sawhorse.
            newRes.transform.parent = null;
            newRes.transform.SetPositionAndRotation(p_element.transform.position, p_element.transform.rotation);

            // Raised once per piece, so the final cut, which also takes index 0, raises it twice.
            OnSaw?.Invoke();
        }

        /// <summary>
        /// Reset to initial state
        /// </summary>
        private void ResetElements()
        {
            _data.ElementsGroup.SetActive(false);
            _sawGO.SetActive(false);
            
            foreach (var element in _data.Elements)
            {
                element.SetActive(true);
            }
        }

        /*
         * Save Logic
         */

        public void Save(ISaveRegisterController p_register)
        {
            // Keys 0 to 3 must match the ones read back in Load.
            p_register.SetValue(0, _isFull);
            p_register.SetValue(1, _isEmpty);
            
            p_register.SetValue(2, _data.ElementsGroup.activeSelf);

            p_register.SetValue(3, _data.Elements
                .Select(x => x.activeSelf).ToArray());
        }

        public void Load(ILoadRegisterController p_register)
        {
            _isFull = p_register.GetValue<bool>(0);
            _isEmpty = p_register.GetValue<bool>(1);
            
            _data.ElementsGroup.SetActive(
                p_register.GetValue<bool>(2));

            var loadedElements = p_register.GetValue<bool[]>(3);
            
            // Only the overlap of saved and current element counts is applied; any extra current
            // elements keep their state.
            for (var i = 0; i < Math.Min(_data.Elements.Length, loadedElements.Length); i++)
            {
                _data.Elements[i].SetActive(loadedElements[i]);
            }
        }
    }
}
