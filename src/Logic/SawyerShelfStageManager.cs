/*
 * Holds the belt's cut output on a shelf so the player can take it one piece at a time. When the
 * belt stops, the stage records the gearbox's current mode and the belt's output amount. Each
 * process fetches the user's inventory and large-resource managers and hands over one piece, as a
 * large resource or as an inventory item depending on the mode. A successful take plays the mode's
 * sound, lowers the count and hides one output object. Emptying the shelf resets the belt's output
 * objects and unblocks the gearbox. The mode index and the count are saved, and on load the
 * visible output objects are rebuilt to match.
 */
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Items.Logic;
using ElleLia.VF.LargeResources.Data;
using ElleLia.VF.LargeResources.Logic;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Save.Logic;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using System;
using UnityEngine;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Audio.Logic;
using UnityEngine.Localization.SmartFormat.Extensions;
using ModestTree;
namespace ElleLia.VF.Production.Logic
{
    public class SawyerShelfStageManager : WorkStationStageManager, ISavableObjectManager
    {
        private readonly SawyerShelfData _data;
        private SawyerBeltStageManager _beltManager;
        private SawyerGearboxStageManager _gearboxManager;
        private SawyerStationModeSO _currentMode;
        /// <summary>
        /// Pieces left on the shelf. The reel refuses to start while this is above zero, and
        /// CanBeSelected and the interactable name depend on it.
        /// </summary>
        private int _amountCounter;
        private ISceneAudioManager _audioManager;
        private IInventoryObjectManager _cacheUserInventoryManager;
        private ILargeResourceObjectManager _cacheUserLargeResourcesManager;
        internal int Amount => _amountCounter;
        public override string InteractableName => GetInteractableName();
        /// <summary>
        /// An empty shelf cannot be selected.
        /// </summary>
        public override bool CanBeSelected => base.CanBeSelected && _amountCounter > 0;
        public string SaveRegisterID => "e3cab14e-2663-44a6-9eca-bf10be032f22";
        public bool CanSaveObject => true;

        public SawyerShelfStageManager(IObjectContainer p_container, WorkStationStageData p_stageData, SawyerShelfData p_data) : base(p_container, p_data.Config, p_stageData)
        {
            _data = p_data;
            _audioManager = p_container.Scene.GetElement<ISceneAudioManager>();
        }

        protected override void OnInitialized()
        {
            _gearboxManager = Station.GetStage<SawyerGearboxStageManager>();
            _beltManager = Station.GetStage<SawyerBeltStageManager>();
            _beltManager.OnStopped += BeltStoppedHandler;
            OnStarting += (WorkStationStartingParameters p_parameters) =>
            {
                // Taking is refused while the belt is running or when the shelf is empty.
                return !_beltManager.IsProcessing && _amountCounter > 0;
            };
        }

        protected override void OnProcess()
        {
            // The user's managers are cached only while TakeResourceFromShelf runs and are cleared
            // right after, so the take helpers work only when called from here.
            _cacheUserInventoryManager = User.Container.GetElement<IInventoryObjectManager>(true);
            _cacheUserLargeResourcesManager = User.Container.GetElement<ILargeResourceObjectManager>(true);
            TakeResourceFromShelf();
            _cacheUserInventoryManager = null;
            _cacheUserLargeResourcesManager = null;
            ExitProcess();
        }

        private bool AreResourcesValid()
        {
            // A player carrying nothing, or already carrying the same resource type, may take
            // another large piece. A different type leaves the piece on the shelf with no
            // feedback.
            return _currentMode.OutputResourceType == _cacheUserLargeResourcesManager.CurrentType || _cacheUserLargeResourcesManager.CurrentType == null;
        }

        private void TakeResourceFromShelf()
        {
            bool taken = false;
            if(_currentMode.OutputResourceAsLarge)
            {
                if(AreResourcesValid())
                {
                    taken = TakeFromShelfAsLargeResource();
                }
            }
            else
            {
                taken = TakeFromShelfAsItem();
            }
            // A failed take leaves the count, the sound and the visuals unchanged.
            if(!taken)
            {
                return;
            }
            _audioManager.PostAndSwitch(_currentMode.Event, _currentMode.Switch, Container.GameObject);
            _amountCounter--;
            // After the decrement the count equals the index of the object to hide: with 3 pieces,
            // a take hides object 2 and leaves 0 and 1 visible.
            _beltManager.DisableOutputObject(_amountCounter);
            if(_amountCounter <= 0)
            {
                _beltManager.ResetOutputObject();
                // Clearing the block lets the gearbox change mode again once the shelf is empty.
                _gearboxManager.IsBlocked = false;
            }
        }

        private bool TakeFromShelfAsLargeResource()
        {
            // A new interactable is instantiated from the mode's prefab on every attempt, before
            // TakeResource reports whether the user took it.
            var manager = Container.Scene.InstantiatePrefabForManager<ILargeResourceInteractableManager>(_currentMode.OutputPrefab);
            return _cacheUserLargeResourcesManager.TakeResource(manager);
        }

        private bool TakeFromShelfAsItem()
        {
            return _cacheUserInventoryManager.Add(_currentMode.OutputScheme, "", 1);
        }

        private void BeltStoppedHandler(SawyerBeltStageManager p_beltManager)
        {
            // The mode is captured when the belt stops, so later gearbox switches do not change
            // what the shelf hands out.
            _currentMode = _gearboxManager.CurrentMode;
            _amountCounter = _beltManager.CacheOutputAmount;
        }

        private string GetInteractableName()
        {
            if(_amountCounter <= 0)
            {
                return string.Empty;
            }
            if(_currentMode.OutputResourceAsLarge)
            {
                return _currentMode.OutputResourceType.Name;
            }
            return _currentMode.OutputScheme.Data.Name;
        }

        public void Save(ISaveRegisterController p_register)
        {
            // IndexOf gives -1 when _currentMode is not among the modes, such as before the belt
            // has ever stopped; Load then leaves the mode as it is.
            int modeIndex = _gearboxManager.Data.Config.Modes.IndexOf(_currentMode);
            p_register.SetValue<int>(0, modeIndex);
            p_register.SetValue<int>(1, _amountCounter);
        }

        public void Load(ILoadRegisterController p_register)
        {
            int modeIndex = p_register.GetValue<int>(0);
            _amountCounter = p_register.GetValue<int>(1);
            if(modeIndex != -1)
            {
                SawyerStationModeSO[] modes = _gearboxManager.Data.Config.Modes;
                // A saved index past the end is clamped: a saved 4 with 3 modes selects the last
                // mode.
                _currentMode = modes[Math.Min(modeIndex, modes.Length - 1)];
            }
            if(_amountCounter > 0)
            {
                _beltManager.EnableOutputObjects();
                // Shows all output objects, then hides them from the last child down to index
                // _amountCounter: with 5 children and 2 pieces left, children 4, 3 and 2 are
                // hidden.
                for(int i = _beltManager.OutputReferences.Transform.childCount - 1; i >= _amountCounter; i--)
                {
                    _beltManager.DisableOutputObject(i);
                }
            }
        }
    }
}
