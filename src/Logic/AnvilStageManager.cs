/*
 * Runs the anvil work station, where a player turns a heated bar held in the second hand into a
 * crafted item. A start is allowed only while the station is idle, the player holds a tool plus a
 * bar that some category has schemes for, and that bar is heated; this check also caches the bar.
 * CreateTransaction then caches the chosen scheme and checks that the bar is in the inventory.
 * OnProcess hooks the player's animation events, and the end of the action animation schedules
 * ExitProcess one frame later. OnExitProcess gives the output item, removes the bar from
 * equipment, inventory and forge, raises OnCrafted and clears the caches. Camera-blend and
 * finish-animation handlers show or hide the hammer and pliers and move the bar model onto the
 * anvil and back.
 */
using System.Collections;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Management.Logic;
using ElleLia.VF.Construction;
using ElleLia.VF.Construction.Data;
using ElleLia.VF.Extraction.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Equipment;
using ElleLia.VF.Items.Inventory.Equipment.Logic;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Production.Forge.Logic;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;

using UnityEngine.VFX;

using ElleLia.VF.Items;
using ElleLia.VF.Items.Inventory.Data;

namespace ElleLia.VF.Production.Logic
{
    public class AnvilStageManager : WorkStationStageManager
    {
        private readonly AnvilStageData _data;
        private readonly ICoroutinesProjectManager _coroutinesManager;

        /// <summary>
        /// The starting guard allows a start only while this is null.
        /// </summary>
        private IPickableObjectManager _pickable;

        private IInventoryObjectManager _cacheInventory;
        private IEquipmentObjectManager _cacheEquipment;

        /// <summary>
        /// Set by CreateTransaction and cleared in OnExitProcess once the item is crafted.
        /// </summary>
        private AnvilItemSchemeSO _cacheScheme;
        /// <summary>
        /// Set by CheckHands during the starting check. It is read by CreateTransaction and
        /// RemoveIngot, then cleared after crafting.
        /// </summary>
        private BarItem _cacheBar;
        /// <summary>
        /// Captured in OnEndInteract so the finish-animation handler unhooks and resets tools on
        /// the same user it subscribed to.
        /// </summary>
        private IWorkStationUserPlayerManager _cachePlayerUser;

        internal AnvilSchemesCategory[] Categories { get; }
        internal BarItem CacheIngotItem { get => _cacheBar; }
        public AnvilItemSchemeSO CacheScheme { get => _cacheScheme; }

        /// <summary>
        /// Raised once per craft with the output item's scheme, after the output is added and the
        /// bar removed. AnvilQuestNode counts these.
        /// </summary>
        internal event System.Action<ItemSchemeSO> OnCrafted;

        public AnvilStageManager(
            IObjectContainer p_container,
            AnvilStageData p_data,
            WorkStationStageData p_stageData)
            : base(p_container,
                 p_data.Config,
                 p_stageData)
        {
            _data = p_data;
            Categories = _data.Categories;

            // Used to delay ExitProcess by a frame. Every coroutine started with this station as
            // owner is stopped on dispose.
            _coroutinesManager = Container.Scene.Project.GetElement<
                ICoroutinesProjectManager>(true);
        }

        protected override void OnInitialized()
        {
            // Short-circuit order matters: CheckHands caches the bar as a side effect, so it runs
            // only while the station is not processing.
            OnStarting += p_parameters =>
                !IsProcessing
                && CheckHands(p_parameters.Instigator)
                && _pickable == null;
        }

        protected override void OnDisposed()
        {
            // Stops a pending DelayExitProcess so ExitProcess cannot fire after the station is
            // disposed.
            _coroutinesManager.StopAllCoroutines(this);
        }

        protected override void OnProcess()
        {
            // AddToInventory applies a null-conditional call to this reference.
            _cacheInventory =
                User.Container.GetElement<IInventoryObjectManager>(false);

            _cacheEquipment = User.Container.GetElement<IEquipmentObjectManager>(true);

            // Removing before adding keeps at most one subscription even if OnProcess runs again
            // before the handler unhooks itself.
            _currentPlayerUser.OnActionAnimationEnded -=
                ActionAnimationEndedHandler;

            _currentPlayerUser.OnActionAnimationEnded +=
                ActionAnimationEndedHandler;

            _currentPlayerUser.OnVfxAnimationEvent -=
                AnimationVfxEventHandler;

            _currentPlayerUser.OnVfxAnimationEvent += AnimationVfxEventHandler;
        }

        protected override void OnExitProcess()
        {
            // The output is added before the bar is removed, and OnCrafted fires last. After that
            // the caches are cleared, so CacheScheme and CacheIngotItem read null.
            AddToInventory(_cacheInventory, _cacheScheme.Output.ItemReference);
            RemoveIngot();
            OnCrafted?.Invoke(_cacheScheme.Output.ItemReference.ItemScheme);

            _cacheScheme = null;
            _cacheBar = null;
        }

        protected override void OnStartInteract()
        {
            // Same remove-then-add pattern, keeping a single subscription.
            _currentPlayerUser.OnCamerasBlended -= CamerasBlendedHandler;
            _currentPlayerUser.OnCamerasBlended += CamerasBlendedHandler;
        }

        protected override void OnEndInteract()
        {
            _currentPlayerUser.OnFinishAnimationEnded -=
                FinishAnimationEndedHandler;

            _currentPlayerUser.OnFinishAnimationEnded +=
                FinishAnimationEndedHandler;

            _cachePlayerUser = _currentPlayerUser;
        }

        #region Internal Methods

        private void ActionAnimationEndedHandler()
        {
            // The handler unhooks itself and the VFX hit handler, so one action animation leads to
            // exactly one exit and one craft.
            _currentPlayerUser.OnActionAnimationEnded -=
                    ActionAnimationEndedHandler;
            _currentPlayerUser.OnVfxAnimationEvent -=
                AnimationVfxEventHandler;

            // ExitProcess is deferred to the end of the frame rather than called inside the
            // animation callback.
            _coroutinesManager.StartCoroutine(DelayExitProcess(), this);
        }

        private void FinishAnimationEndedHandler()
        {
            _cachePlayerUser.OnFinishAnimationEnded -=
                FinishAnimationEndedHandler;
            // The VFX handler may already be gone after ActionAnimationEndedHandler. Removing an
            // absent delegate is a no-op in C#.
            _cachePlayerUser.OnVfxAnimationEvent -=
                AnimationVfxEventHandler;

            ToggleAnimationsTools(false);
            ResetTools();
            _cachePlayerUser = null;
        }

        private IEnumerator DelayExitProcess()
        {
            yield return new WaitForEndOfFrame();

            ExitProcess();
        }

        private void CamerasBlendedHandler(bool p_fromStation)
        {
            // Blends reported with p_fromStation true are ignored. The handler stays subscribed
            // until a blend with false arrives.
            if (p_fromStation)
            {
                return;
            }

            _currentPlayerUser.OnCamerasBlended -= CamerasBlendedHandler;

            ToggleAnimationsTools(true);
            ReparentTools();
        }

        private void ToggleAnimationsTools(bool p_activate)
        {
            _data.HammerTransform.gameObject.SetActive(p_activate);
            _data.PliersTransform.gameObject.SetActive(p_activate);
        }

        private void ReparentTools()
        {
            // The second-hand slot holds the bar. Its object is moved under IngotTransform at zero
            // local position and rotation, and ResetTools later returns it to the bone.
            var ingotSlot =
                _currentPlayerUser.Container.GetElement<
                IEquipmentPlayerManager>(true).GetSecondHandSlot();

            if (ingotSlot.GO != null)
            {
                ingotSlot.GO.transform.parent = _data.IngotTransform;
                ingotSlot.GO.transform.SetLocalPositionAndRotation(Vector3.zero, Quaternion.identity);
            }
        }

        private void ResetTools()
        {
            _cachePlayerUser.Container.GetElement<
                IEquipmentPlayerManager>(true).ResetToBoneSecondHandSlot();
        }
        #endregion

        internal bool CreateTransaction(AnvilItemSchemeSO p_scheme)
        {
            IInventoryObjectManager inventory =
                _interaction.Instigator.Container.GetElement<
                IInventoryObjectManager>(true);

            // The scheme is cached even when the method returns false.
            _cacheScheme = p_scheme;

            // Checks the instigator's inventory for at least one of the bar cached by CheckHands.
            return inventory.HasItem(_cacheBar, 1);
        }

        private bool CheckHands(IObjectContainer p_objectContainer)
        {
            var playerEquip =
                p_objectContainer.GetElement<IEquipmentPlayerManager>(true);

            var hand = playerEquip.GetItemInHand<ToolItem>();
            var secondHand = playerEquip.GetItemInSecondHand<BarItem>();

            if (hand == null || secondHand == null)
            {
                return false;
            }

            // The bar qualifies if at least one category returns a non-empty scheme list for it.
            // The loop stops at the first such category.
            var hasScheme = false;

            for (int i = 0; i < Categories.Length; i++)
            {
                if (Categories[i].GetSchemesForIngot(secondHand).Length > 0)
                {
                    hasScheme = true;
                    break;
                }
            }

            if (!hasScheme)
            {
                return false;
            }

            // The bar is cached before the heat check, so a cold bar is still remembered although
            // the start is refused.
            _cacheBar = secondHand;

            return secondHand.IsHeated;
        }

        private void AnimationVfxEventHandler()
        {
            _data.MetalHitVfx.Play();
        }

        private void AddToInventory(
            IInventoryObjectManager p_inventoryManager,
            ItemReference p_itemReference)
        {
            p_inventoryManager?.Add(p_itemReference);
        }

        private void RemoveIngot()
        {
            IForgeSceneManager forge =
                Container.Scene.GetElement<IForgeSceneManager>(true);

            // The bar is unequipped first, then one is removed from the inventory, then the forge
            // drops it from its tracking.
            _cacheEquipment.UnEquip(_cacheBar, true, true);
            _cacheInventory.Remove(_cacheBar, 1);
            forge.RemoveBar(_cacheBar);
        }
    }
}
