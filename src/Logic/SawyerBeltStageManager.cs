/*
 * Runs the conveyor stage of a sawyer station: a player pushes a carried large resource onto the
 * belt or pulls it back off. Start then moves the input and output objects toward the output over
 * BeltTime while the VFX plays in a set window. The sibling gearbox stage supplies the current
 * mode, which decides whether a resource type is accepted, which prefab it turns back into, and
 * which output object and amount appear. Start relies on input references cached by a push or by
 * Load. When the timer runs out, Stop shows the output pieces, clears the input, unblocks the
 * gearbox and raises OnStopped, and belt state and object poses go to and from a save register.
 */
using System;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.LargeResources.Data;
using ElleLia.VF.LargeResources.Logic;
using ElleLia.VF.Notification.Logic;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using ElleLia.VF.Save.Logic;
using ElleLia.Utility;
using JetBrains.Annotations;
using ModestTree;
using UnityEngine;

namespace ElleLia.VF.Production.Logic
{
    public class SawyerBeltStageManager : WorkStationStageManager, ISavableObjectManager
    {
        private readonly SawyerBeltData _data;
        private readonly INotificationSceneManager _notificationsManager;
        private readonly IProductionSceneManager _productionManager;

        private IWorkStationUserPlayerManager _playerUserManager;
        private SawyerGearboxStageManager _gearboxManager;
        
        /// <summary>
        /// These caches are filled by push, Start and Load; PopResourceFromBelt clears the input
        /// references and the resource type.
        /// </summary>
        private SawyerStationModeReferences _cacheInputReferences;
        private int _cacheOutputAmount;
        private SawyerStationModeReferences _cacheOutputReferences;
        private SawyerStationInputType _cacheInputType;
        private LargeResourceTypeSO _currentLargeResourceType;
        
        private bool _hasLargeResource;

        private bool _isBeltRunning;
        /// <summary>
        /// Set by Start so the belt stays still until the player's start animation has ended.
        /// </summary>
        private bool _holdTickLogic;
        
        /// <summary>
        /// Local positions recorded at Start, used to put the moved objects back.
        /// </summary>
        private Vector3 _originInputPosition = Vector3.zero;
        private Vector3 _originOutputPosition = Vector3.zero;
        private Vector3 _beltDirection = Vector3.zero;
        private float _timer;
        /// <summary>
        /// World units per second, chosen so the objects cover the input-to-output distance in
        /// exactly BeltTime.
        /// </summary>
        private float _beltSpeed;

        internal SawyerStationModeReferences InputReferences => _cacheInputReferences;

        internal SawyerStationModeReferences OutputReferences => _cacheOutputReferences;

        public SawyerStationInputType InputType => _cacheInputType;

        public bool HasLargeResource => _hasLargeResource;

        public int CacheOutputAmount => _cacheOutputAmount;

        public string SaveRegisterID => "35a979e9-125d-40d0-a4f0-daeccc7d15c4";
        public bool CanSaveObject => true;

        public event Action<SawyerBeltStageManager> OnStopped;

        [UsedImplicitly]
        public SawyerBeltStageManager(IObjectContainer p_container, WorkStationStageData p_stageData, SawyerBeltData p_data) : base(p_container, p_data.Config, p_stageData)
        {
            _data = p_data;
            // Both scene managers are resolved once and requested as required elements.
            _notificationsManager = Container.Scene.GetElement<INotificationSceneManager>(true);
            _productionManager = Container.Scene.GetElement<IProductionSceneManager>(true);

            _data.Vfx.SetBool("IsActive", false);
        }

        protected override void OnInitialized()
        {
            _gearboxManager = Station.GetStage<SawyerGearboxStageManager>();
            _playerUserManager = Container.Scene.Project.Player.GetElement<IWorkStationUserPlayerManager>(true);

            // A new interaction may start only while idle and while CheckLargeResource finds
            // something to push or pull.
            OnStarting += parameters => !IsProcessing && !_isBeltRunning && CheckLargeResource(parameters.Instigator);
        }

        protected override void OnDisposed()
        {
            OnStopped = null;
        }

        protected override void OnProcess()
        {
            var userLargeResourcesManager =
                User.Container.GetElement<ILargeResourceObjectManager>(true);

            // The same interaction toggles: a resource already on the belt is handed back,
            // otherwise the carried one is pushed.
            if (_hasLargeResource)
            {
                PopResourceFromBelt(userLargeResourcesManager);
            }
            else
            {
                PushResourceOnBelt(userLargeResourcesManager);
            }

            // Push and pop are instantaneous, so the process ends straight away; the belt run
            // itself begins separately through Start.
            ExitProcess();
        }

        protected override void OnExitProcess()
        {
        }

        protected override void OnTick()
        {
            if (_holdTickLogic)
                return;

            if (_isBeltRunning)
            {
                var deltaTime = Time.deltaTime;
                
                MoveInputObject(deltaTime);
                MoveOutputObject(deltaTime);
                
                _timer -= deltaTime;
                // Fraction of the run done, from 0 at the start to 1 at the end; with BeltTime 4
                // and 3 seconds left it is 0.25, and the VFX is on only while that fraction lies
                // in VfxVisibilityTime.
                var elapsedTime = 1 - _timer/_data.BeltTime;
                _data.Vfx.SetBool("IsActive",MathUtils.IsWithinRange(_data.VfxVisibilityTime, elapsedTime));
                
                // Reaching or passing zero stops the belt on the same tick.
                if (_timer <= 0f)
                {
                    Stop();
                }
            }
        }

        internal void Start()
        {
            CacheGearboxInputType(_currentLargeResourceType);
            CacheGearboxOutput();
            
            // Measured from the input object's world position to the output point.
            var distance = _data.OutputTransform.position - _cacheInputReferences.Transform.position;

            _timer = _data.BeltTime;
            // For example, 2 units over a BeltTime of 4 gives 0.5 units per second.
            _beltSpeed = distance.magnitude / _timer;
            
            // Pieces to show are the input type's base amount plus the production manager's extra
            // for the mode's output resource.
            _cacheOutputAmount = _cacheInputType.OutputAmount + _productionManager.GetSawyerOutputAmount(_gearboxManager.CurrentMode.OutputResourceType);
            // Local positions are kept so the objects can be put back after being moved in world
            // space.
            _originInputPosition = _cacheInputReferences.Transform.localPosition;
            _originOutputPosition = _cacheOutputReferences.Transform.localPosition;
            _beltDirection = distance.normalized;
            _isBeltRunning = true;
            IsProcessing = true;
            // Blocks the gearbox for the whole run until Stop unblocks it.
            _gearboxManager.IsBlocked = true;

            _holdTickLogic = true;

            _playerUserManager.OnStartAnimationEnded += StartAnimationEndedHandler;
        }

        internal void Stop()
        {
            // Shows the pieces, hides the consumed input, then moves its object back to its
            // origin; the output object keeps its end position until ResetOutputObject is called.
            EnableOutputObjects();
            RemoveResourceFromBelt();
            ResetInputObject();

            _isBeltRunning = false;
            IsProcessing = false;
            _gearboxManager.IsBlocked = false;
            
            OnStopped?.Invoke(this);
        }

        internal void ResetOutputObject()
        {
            _cacheOutputReferences.Transform.localPosition = _originOutputPosition;
        }

        internal void ResetInputObject()
        {
            _cacheInputReferences.Transform.localPosition = _originInputPosition;
        }

        private void MoveInputObject(float p_deltaTime)
        {
            MoveReferenceObject(_cacheInputReferences.Transform, p_deltaTime);
        }
        private void MoveOutputObject(float p_deltaTime)
        {
            MoveReferenceObject(_cacheOutputReferences.Transform, p_deltaTime);
        }

        private void MoveReferenceObject(Transform p_transform, float p_deltaTime)
        {
            var distance = _beltSpeed * p_deltaTime;
            // Moves in world space along the direction fixed at Start.
            p_transform.position += _beltDirection * distance;
        }

        internal void EnableOutputObjects()
        {
            // Children below the output amount are shown and the rest hidden: an amount of 3 over
            // 5 children shows children 0 to 2.
            for (var i = 0; i < _cacheOutputReferences.Transform.childCount; i++)
            {
                var setActive = i < _cacheOutputAmount;
                _cacheOutputReferences.Transform.GetChild(i).gameObject.SetActive(setActive);
            }
        }

        internal void DisableOutputObject(int p_childIndex)
        {
            var child = _cacheOutputReferences.Transform.GetChild(p_childIndex);
            child.gameObject.SetActive(false);
        }

        private void PushResourceOnBelt(ILargeResourceObjectManager p_userLargeResourcesManager)
        {
            // Keeps the type so Start and a later pop can look up the gearbox input type again.
            _currentLargeResourceType = p_userLargeResourcesManager.CurrentType;
            
            CacheGearboxInputType(_currentLargeResourceType);
            
            _cacheInputReferences = _data.GetInputReference(_currentLargeResourceType);
            _cacheInputReferences.Transform.gameObject.SetActive(true);
            
            var largeResource = p_userLargeResourcesManager.GetResource();

            p_userLargeResourcesManager.DropResource(largeResource);
            // The carried object is destroyed and the belt shows its own input object for that
            // type instead.
            UnityEngine.Object.Destroy(largeResource.Container.GameObject);

            _hasLargeResource = true;
        }

        private void PopResourceFromBelt(ILargeResourceObjectManager p_userLargeResourcesManager)
        {
            CacheGearboxInputType(_currentLargeResourceType);
            
            // If the player carries a different type, everything carried is dropped before the
            // resource is handed back.
            if (p_userLargeResourcesManager.CurrentType != _cacheInputReferences.ResourceType)
            {
                p_userLargeResourcesManager.DropAllResources();
            }
            
            // The returned object is built from the prefab of the gearbox mode's input type for
            // the belt's resource type.
            var prefab = _cacheInputType.ResourcePrefab;
            
            var newResource = InstantiateResource(prefab);
            
            p_userLargeResourcesManager.TakeResource(newResource);

            RemoveResourceFromBelt();
            
            // Clearing these marks the belt as empty for Save, which then writes the default ID.
            _cacheInputReferences = null;
            _currentLargeResourceType = null;
        }

        private void RemoveResourceFromBelt()
        {
            _cacheInputReferences.Transform.gameObject.SetActive(false);
            _hasLargeResource = false;
        }
        

        private ILargeResourceInteractableManager InstantiateResource(GameObject p_prefab)
        {
            return Container.Scene.InstantiatePrefabForManager<ILargeResourceInteractableManager>(p_prefab);
        }

        private bool CheckLargeResource(IObjectContainer p_userContainer)
        {
            var userLargeResourcesManager = p_userContainer.GetElement<ILargeResourceObjectManager>(true);

            if (userLargeResourcesManager == null)
                return false;

            // Check class compatibility
            if (!_hasLargeResource && userLargeResourcesManager.IsCarrying && !CheckGearboxMode(userLargeResourcesManager.CurrentType))
            {
                return false;
            }

            // Otherwise the start is allowed when there is something to push or something to pull.
            return userLargeResourcesManager.IsCarrying || _hasLargeResource;
        }

        private bool CheckGearboxMode(LargeResourceTypeSO p_largeResourceType)
        {
            var inputType = _gearboxManager.CurrentMode.GetInputType(p_largeResourceType);
            
            if (inputType == null)
            {
                PrintCannotPushResourceNotification();
            }

            return inputType != null;
        }

        private void CacheGearboxInputType(LargeResourceTypeSO p_largeResourceType)
        {
            _cacheInputType = _gearboxManager.CurrentMode.GetInputType(p_largeResourceType);
        }

        private void CacheGearboxOutput()
        {
            _cacheOutputReferences = _data.GetOutputReference(_gearboxManager.CurrentMode.OutputResourceType);
        }
        
        private void PrintCannotPushResourceNotification()
        {
            _notificationsManager.Print(new DefaultNotification(_data.CannotPushResourceNotificationText));
        }

        /*
         * Handlers
         */

        private void StartAnimationEndedHandler()
        {
            // Releases OnTick so the belt starts moving once the player's start animation is done.
            _holdTickLogic = false;
            _playerUserManager.OnStartAnimationEnded -= StartAnimationEndedHandler;
        }

        public void Save(ISaveRegisterController p_register)
        {
            // Saves the element IDs of the resource types whose input objects are visible, and
            // Load shows exactly those.
            var inputEnabledIDs = _data.InputReferences
                .Where(references => references.Transform.gameObject.activeSelf)
                .Select(references => references.ResourceType.ElementID)
                .ToArray();

            // Load treats -1 as no cached output references and then skips restoring the output
            // object.
            var outputIndex = _data.OutputReferences.IndexOf(_cacheOutputReferences);
            
            p_register.SetValue(0, inputEnabledIDs);
            // The default ID means no resource type is set.
            p_register.SetValue(1, _currentLargeResourceType?.ElementID ?? default);
            
            p_register.SetValue(2, _hasLargeResource);
            
            p_register.SetValue(3, _isBeltRunning);
            
            p_register.SetValue(4, _cacheOutputReferences?.Transform.localPosition ?? default);
            p_register.SetValue(5, _cacheOutputReferences?.Transform.localRotation ?? default);
            
            p_register.SetValue(6, _originInputPosition);
            p_register.SetValue(7, _originOutputPosition);
            
            p_register.SetValue(8, outputIndex);
            
            p_register.SetValue(9, _cacheOutputAmount);
        }

        public void Load(ILoadRegisterController p_register)
        {
            var inputEnabledIDs = p_register.GetValue<UintID[]>(0);
            var largeResourceID = p_register.GetValue<UintID>(1);
            
            _hasLargeResource = p_register.GetValue<bool>(2);

            _isBeltRunning = p_register.GetValue<bool>(3);
            
            var outputPosition = p_register.GetValue<Vector3>(4);
            var outputRotation = p_register.GetValue<Quaternion>(5);

            _originInputPosition = p_register.GetValue<Vector3>(6);
            _originOutputPosition = p_register.GetValue<Vector3>(7);

            var outputIndex = p_register.GetValue<int>(8);

            _cacheOutputAmount = p_register.GetValue<int>(9);
            
            // A default ID means nothing was on the belt, so the type and input caches are left
            // untouched.
            if (largeResourceID != default)
            {
                _currentLargeResourceType = Container.Scene.Project.Databases.
                    GetDatabaseElement<LargeResourceTypeSO>(largeResourceID, true);
                
                if (_currentLargeResourceType == null)
                {
                    Debug.LogError($"Failed to find large resource type with ID {largeResourceID.ToHex()}");
                    // An unknown ID is logged and the belt is treated as holding nothing.
                    _hasLargeResource = false;
                }
                else
                {
                    // The mode is re-checked only for its notification; the input references and
                    // type are cached either way.
                    CheckGearboxMode(_currentLargeResourceType);
                    _cacheInputReferences = _data.GetInputReference(_currentLargeResourceType);
                    CacheGearboxInputType(_currentLargeResourceType);
                }
            }

            if (outputIndex != -1)
            {
                // Clamped to the last entry if the list has shrunk: a saved index of 3 with 2
                // entries restores entry 1.
                _cacheOutputReferences = _data.OutputReferences[Math.Min(outputIndex, _data.OutputReferences.Length - 1)];

                _cacheOutputReferences.Transform.localPosition = outputPosition;
                _cacheOutputReferences.Transform.localRotation = outputRotation;
            }
            
            foreach (var references in _data.InputReferences)
            {
                // Every input object is set, so any object not saved as visible is hidden.
                var on = inputEnabledIDs.Contains(references.ResourceType.ElementID);
                references.Transform.gameObject.SetActive(on);
            }
        }
    }
}
