/*
 * Runs the forge work-station stage. A player can start it while a bar slot is free if they hold a
 * tool in hand and a bar in the second hand whose ID matches a configured scheme. The start
 * animation moves the bar into the bars controller at its event, then removes it from the player's
 * hands and inventory when it ends. Each tick updates the efficiency controller and heats the bars
 * by its value, forwarding the bars controller's OnBarHeated as OnIngotHeated. The process exits
 * once no bars remain and efficiency has decayed to its minimum.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.Animator.Data;
using ElleLia.Core.Animator.Logic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Utils;
using ElleLia.Helpers;
using ElleLia.VF.Construction.Data;
using ElleLia.VF.Interaction.Data;
using ElleLia.VF.Interaction.Logic;
using ElleLia.VF.Items.Inventory.Equipment.Logic;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Production.Forge.Data;
using ElleLia.VF.Production.Logic;
using ElleLia.VF.Save.Logic;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Forge.Logic
{
    public class ForgeStageManager : WorkStationStageManager
    {
        private readonly ForgeStageData _data = null;
        private readonly ISaveProjectManager _saveProjectManager = null;
        
        private EfficiencyController _efficiencyController;
        private BarsController _barsController;
        
        /// <summary>
        /// Bar and matching scheme cached by the start checks and used later by the animation
        /// handlers.
        /// </summary>
        private BarItem _cacheBar = null;
        private ForgeStageDataScheme _cacheScheme = null;

        /// <summary>
        /// User managers cached when the interaction starts and cleared when its animation ends.
        /// </summary>
        private IAnimatorObjectManager _cacheUserAnimatorManager = null;
        private IInventoryObjectManager _cacheUserInventoryManager = null;
        private IEquipmentPlayerManager _cacheUserEquipmentManager = null;

        internal EfficiencyController EfficiencyController => _efficiencyController;

        public override bool CanBeSelected => CheckCanBeSelected();
        internal event Action<IForgeStageBarManager> OnIngotHeated;
        
        public ForgeStageManager(IObjectContainer p_container, WorkStationStageConfigSO p_config, ForgeStageData p_data, WorkStationStageData p_stageData) : base(p_container, p_config, p_stageData)
        {
            _data = p_data;
            _saveProjectManager = Container.Scene.Project.GetElement<ISaveProjectManager>();

        }

        protected override void OnInitialized()
        {
            // Efficiency ranges from 100 to 250 and starts at 100.
            _efficiencyController = new(100f, 250f);
            _barsController = new(_data.Objects);
            _barsController.OnBarHeated += ((p_ingotManager) => OnIngotHeated?.Invoke(p_ingotManager));
            // Order matters: CheckHands caches the bar that CheckScheme reads, and the &&
            // short-circuit skips the later checks once one fails.
            OnStarting += ((p_parameters) => CheckHands(p_parameters.Instigator) && CheckScheme() && _barsController.IsFull == false);
            // AnimationEndedHandler closes the interaction instead of the base stage doing it
            // automatically.
            _autoExitInteraction = false;
            IsProcessing = true;
            Flags |= WorkStationStageFlags.Done;
            
            // Bars are refreshed once the game has finished loading; OnDisposed detaches this
            // handler again.
            _saveProjectManager.OnPostGameplayLoad += _barsController.RefreshAfterLoad;
        }
        protected override void OnDisposed()
        {
            _saveProjectManager.OnPostGameplayLoad -= _barsController.RefreshAfterLoad;
        }

        protected override void OnProcess()
        {
        }
        protected override void OnExitProcess()
        {
            // Exiting the process sets IsProcessing back to true, so the stage stays in the
            // processing state.
            IsProcessing = true;
        }
        protected override void OnTick()
        {
            float deltaTime = Time.deltaTime;
            _efficiencyController.Tick();
            _barsController.Tick(deltaTime, _efficiencyController.Efficiency);
            // The process ends only when no bars are left and efficiency has fallen back to its
            // minimum; while bars remain, ticking goes on.
            if (_barsController.IsEmpty)
            {
                if (_efficiencyController.IsMinimal)
                {
                    ExitProcess();
                }
            }
        }
        protected override void OnStartInteract()
        {
            _cacheUserAnimatorManager = User.Container.GetElement<IAnimatorObjectManager>(false);
            _cacheUserInventoryManager = User.Container.GetElement<IInventoryObjectManager>(false);
            _cacheUserEquipmentManager = User.Container.GetElement<IEquipmentPlayerManager>(false);
            HandleInteraction();
        }
        private void HandleInteraction()
        {
            IInteractionSceneManager interactionSceneManager = Container.Scene.GetElement<IInteractionSceneManager>();
            // Keeps the interaction open during the animation. Each handler is removed before it
            // is added, so repeated starts do not stack them.
            _interaction.IsDelayed = true;
            _cacheUserAnimatorManager.Events.OnAnimationEvent -= AnimationEventHandler;
            _cacheUserAnimatorManager.Events.OnAnimationEvent += AnimationEventHandler;
            _cacheUserAnimatorManager.Play(interactionSceneManager.Config.InteractionAnimDefinition);
            _cacheUserAnimatorManager.OnAnimationEnded -= AnimationEndedHandler;
            _cacheUserAnimatorManager.OnAnimationEnded += AnimationEndedHandler;
        }
        
        private void AnimationEventHandler(string p_eventName)
        {
            // Detaches on the first event so the same bar is added to the forge only once.
            _cacheUserAnimatorManager.Events.OnAnimationEvent -= AnimationEventHandler;
            RemoveIngotFromUser();
        }
        private void AnimationEndedHandler(string p_animation)
        {
            _cacheUserAnimatorManager.OnAnimationEnded -= AnimationEndedHandler;
            _interaction.IsDelayed = false;
            // ExitInteraction runs before the cleanup, and _cacheBar is cleared only after UnEquip
            // and Remove have used it.
            ExitInteraction();
            _cacheUserEquipmentManager.UnEquip(_cacheBar, true);
            // Removes one unit of the bar from the user's inventory.
            _cacheUserInventoryManager.Remove(_cacheBar, 1);
            _cacheUserAnimatorManager = null;
            _cacheUserInventoryManager = null;
            _cacheUserEquipmentManager = null;
            _cacheBar = null;
        }
        private void RemoveIngotFromUser()
        {
            // The scheme's time becomes the bar's heat time. The held object is only hidden here;
            // unequipping waits for the animation to end.
            _barsController.Add(_cacheBar, _cacheScheme.Time);
            _cacheUserEquipmentManager.GetSecondHandSlot().GO.SetActive(false);
            IForgeSceneManager forgeSceneManager = Container.Scene.GetElement<IForgeSceneManager>();
            // Once the bar sits in the forge, the scene forge manager stops tracking it.
            forgeSceneManager.RemoveBar(_cacheBar);
        }
        internal IForgeStageBarManager GetBestBar()
        {
            return _barsController.GetBestBarManager();
        }

        private bool CheckHands(IObjectContainer p_objectContainer)
        {
            IEquipmentPlayerManager equipmentManager = p_objectContainer.GetElement<IEquipmentPlayerManager>();
            ToolItem tool = equipmentManager.GetItemInHand<ToolItem>();
            if (tool == null)
            {
                return false;
            }
            BarItem barItem = equipmentManager.GetItemInSecondHand<BarItem>();
            if (barItem == null)
            {
                return false;
            }
            _cacheBar = barItem;
            return true;
        }

        private bool CheckScheme()
        {
            if(_cacheBar == null)
            {
                return false;
            }
            // Matches the bar's first ID part against each scheme's element ID; the first match is
            // cached and wins.
            uint id = _cacheBar.ID.Uint1;
            foreach(ForgeStageDataScheme dataScheme in _data.Schemes)
            {
                if(dataScheme.BarScheme.ElementID.Value == id)
                {
                    _cacheScheme = dataScheme;
                    return true;
                }
            }
            return false;
        }

        private bool CheckCanBeSelected()
        {
            // Without a production manager on the player, the stage cannot be selected.
            IProductionObjectManager productionManager = Container.Scene.Project.Player.GetElement<IProductionObjectManager>(false);
            if (productionManager == null)
            {
                return false;
            }
            bool havePliers = productionManager.IsPliersEquipped();
            bool haveIngot = productionManager.IsIngotEquipped();
            // Selectable only when both IsPliersEquipped and IsIngotEquipped are true; every other
            // combination returns false.
            if(havePliers == true && haveIngot == true)
            {
                return true;
            }
            if(havePliers == true && haveIngot == false)
            {
                return false;
            }
            return false;
        }
    }
}
