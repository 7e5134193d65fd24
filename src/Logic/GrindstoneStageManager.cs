/*
 * Runs the grindstone station, which sharpens a tool and reports it through OnSharpen. A start
 * needs only that the station is idle. The tool comes from CreateTransaction or, when none was
 * set, from the first tool among the user's allowed inventory items. For a player user, OnProcess
 * spawns the tool model and waits for the action animation. Its handler sharpens, hides and
 * destroys the model and sets a flag so the next OnTick calls ExitProcess. Any other user is
 * sharpened and exited at once.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Analytics;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using ElleLia.VF.Items.Inventory;
using ElleLia.VF.Items.Inventory.Data;
using ElleLia.VF.Construction.Data;
using ElleLia.VF.Items.Inventory.Equipment.Logic;
using ElleLia.VF.Items.Inventory.Logic;

namespace ElleLia.VF.Production.Logic
{
    public class GrindstoneStageManager : WorkStationStageManager
    {
        internal event System.Action<ToolItem> OnSharpen;

        private readonly GrindstoneStageData _data;

        /// <summary>
        /// Tool being sharpened. CreateTransaction or the fallback in OnProcess sets it, and
        /// OnExitProcess clears it.
        /// </summary>
        private ToolItem _cacheItem;

        private GameObject _cacheItemGO;

        /// <summary>
        /// Lets ExitProcess run from OnTick rather than inside the animation callback. It is reset
        /// at the start of each OnProcess.
        /// </summary>
        private bool _lateExit;

        public override string InteractableName => "Grindstone";

        public GrindstoneStageData Data { get => _data; }

        public GrindstoneStageManager(
            IObjectContainer p_container,
            WorkStationStageConfigSO p_config,
            GrindstoneStageData p_data,
            WorkStationStageData p_stageData)
            : base(p_container,
                  p_config,
                  p_stageData)
        {
            _data = p_data;
        }

        protected override void OnInitialized()
        {
            // Unlike the anvil, no item or hand check happens at start. The tool is supplied later
            // through CreateTransaction.
            OnStarting += _ => !IsProcessing;
        }

        protected override void OnProcess()
        {
            _lateExit = false;

            if (User is IWorkStationUserPlayerManager playerUser)
            {
                // The model is parented under ToolGroup, which is shown here and hidden again when
                // the animation ends.
                _cacheItemGO = Container.Scene.InstantiatePrefab(
                    _cacheItem.EquippableData.GetPrefab(Gender.Unknown, false),
                    _data.ToolGroup);

                _data.ToolGroup.gameObject.SetActive(true);
                playerUser.OnActionAnimationEnded += AnimationActionEndedHandler;
                // The player path returns early, so sharpening waits for
                // AnimationActionEndedHandler.
                return;
            }

            // Only when no tool was set through CreateTransaction, the first ToolItem among the
            // allowed inventory items is used.
            _cacheItem ??= GetAllowedItems().Find(x => x is ToolItem) as ToolItem;
            SharpenCacheItem();
            ExitProcess();
        }

        protected override void OnExitProcess()
        {
            _cacheItem = null;
        }

        protected override void OnTick()
        {
            if (_lateExit)
            {
                ExitProcess();
            }
        }

        private void SharpenCacheItem()
        {
            _cacheItem.Sharpen(
                _data.BonusUsageQuantity,
                _data.DurabilityBonus,
                _data.DamageBonus);

            // Raised after the bonuses are applied, so listeners see the sharpened item.
            OnSharpen?.Invoke(_cacheItem);
        }
        private void AnimationActionEndedHandler()
        {
            (User as IWorkStationUserPlayerManager)
                .OnActionAnimationEnded -= AnimationActionEndedHandler;

            // Sharpening happens at animation end, before the model is hidden and destroyed.
            SharpenCacheItem();

            _data.ToolGroup.gameObject.SetActive(false);
            UnityEngine.Object.Destroy(_cacheItemGO);
            _lateExit = true;
        }

        #region API
        internal List<Item> GetAllowedItems()
        {
            IInventoryObjectManager inventory =
                        User.Container.GetElement<
                        IInventoryObjectManager>(true);

            List<Item> items = new();

            // Walks every stack in every group of the lookup and adds an item once per stack whose
            // category is in AllowedCategories. Several stacks of one item therefore give repeated
            // entries.
            foreach (var itemStacks in inventory.ItemStacksLookup)
            {
                foreach (var stack in itemStacks.Value.Values)
                {
                    var category = stack.Item.ItemCategory;

                    var found = false;

                    foreach (var allowedCategory in _data.AllowedCategories)
                    {
                        if (category == allowedCategory)
                        {
                            found = true;
                            break;
                        }
                    }

                    if (found) { items.Add(stack.Item); }
                }
            }

            return items;
        }
        internal bool CreateTransaction(ToolItem p_toolItem)
        {
            _cacheItem = p_toolItem;

            // Always accepts the tool; OnProcess does the work.
            return true;
        }
        #endregion
    }
}
