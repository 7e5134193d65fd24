/*
 * Manages one bar slot of the forge. The slot's GameObject is active only while it holds a bar:
 * Insert spawns the bar's prefab under it, Clear removes it, and Tick raises the bar's heat
 * according to the forge efficiency. A player holding one specific tool with an empty second hand
 * can interact with the slot. The interaction plays an animation and raises OnPicked at the
 * animation event. When the animation ends, it switches the player's animation set and finishes
 * the interaction. The slot's heat time and the bar's state are saved, and on load the bar is
 * rebuilt and inserted again.
 */
using System;
using ElleLia.Core.Animator.Data;
using ElleLia.Core.Animator.Logic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.Utils;
using ElleLia.VF.Construction.Data;
using ElleLia.VF.Features.Interaction.Data;
using ElleLia.VF.Interaction.Data;
using ElleLia.VF.Interaction.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Equipment.Logic;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Production.Data;
using UnityEngine;

namespace ElleLia.VF.Production.Forge.Logic
{
    public class ForgeStageBarManager : LogicManager<IObjectContainer>, IForgeStageBarManager
    {
        /// <summary>
        /// The single interaction in progress. While it is set, new interactions are refused until
        /// FinishInteraction clears it.
        /// </summary>
        private ForgeStageBarInteraction _interaction = null;
        private BarItem _barItem = null;
        /// <summary>
        /// Total heating time supplied with the bar, used as the divisor in Tick.
        /// </summary>
        private float _heatTime = 0;
        private GameObject _barObject;
        private IAnimatorObjectManager _animatorManager;

        public string SaveRegisterID => "f0553db6-f484-48d9-849f-e05dbbf8d361";
        public bool CanSaveObject => true;
        public string InteractableName => "Bar";
        public bool CanBeSelected => true;
        public Transform DetectableTransform => Container.GameObject.transform;
        public InteractionDefinitionSO InteractionDefinition { get; }
        
        public BarItem Bar => _barItem;
        /// <summary>
        /// Emptiness is tracked only through the container's active state, not through _barItem.
        /// </summary>
        public bool IsEmpty => !Container.GameObject.activeSelf;
        
        public event Action OnInteractableUpdate;
        public event Action<IForgeStageBarManager> OnPicked;
        public ForgeStageBarManager(IObjectContainer p_container) : base(p_container)
        {
            // Looks up the interaction definition by a fixed ID in the project's interaction
            // database.
            InteractionsDatabaseSO interactionsDatabase = Container.Scene.Project.Databases.GetElement<InteractionsDatabaseSO>();
            InteractionDefinition = interactionsDatabase.GetElementByID(458769);
        }
        public void InitializeElement()
        {
            // Caches the player's animator, which HandleInteraction drives later.
            _animatorManager = Container.Scene.Project.Player.GetElement<IAnimatorObjectManager>();
            // Starts hidden so that a slot without a bar reports itself as empty.
            if(Container.GameObject.activeSelf)
            {
                Container.GameObject.SetActive(false);
            }
        }
        public void DisposeElement()
        {
            // Drops all handlers so listeners are not kept alive after disposal.
            OnPicked = null;
            OnInteractableUpdate = null;
        }
        public void AssignToInteraction()
        {
            // TryCreateInteraction must have succeeded first, because _interaction is dereferenced
            // here.
            _interaction.OnStartInteraction += HandleInteraction;
        }
        public bool TryCreateInteraction(IInteractionObjectManager p_instigator, RaycastHit p_hitData, out Interaction.Logic.Interaction p_interaction)
        {
            p_interaction = null;
            // Only one interaction per slot at a time.
            if(_interaction != null)
            {
                return false;
            }
            if (!CheckTool(p_instigator.Container))
            {
                return false;
            }
            _interaction = new ForgeStageBarInteraction(p_instigator, this);
            p_interaction = _interaction;
            return true;
        }

        private bool CheckTool(IObjectContainer p_objectContainer)
        {
            IEquipmentPlayerManager equipmentManager = p_objectContainer.GetElement<IEquipmentPlayerManager>();
            ToolItem tool = equipmentManager.GetItemInHand<ToolItem>();
            VF.Items.Data.Item secondHandItem = equipmentManager.GetItemInSecondHand();
            // Requires a tool in the main hand and a free second hand, and the tool must match one
            // fixed item ID.
            if (tool == null || secondHandItem != null)
            {
                return false;
            }
            return tool.ID == new UlongID(1689064608628736ul);
        }
        private void HandleInteraction()
        {
            IInteractionSceneManager interactionSceneManager = Container.Scene.GetElement<IInteractionSceneManager>();
            // Delaying keeps the interaction open while the animation plays; AnimationEndedHandler
            // releases it.
            _interaction.IsDelayed = true;
            // Removing before adding leaves exactly one handler attached, even if the interaction
            // starts again.
            _animatorManager.Events.OnAnimationEvent -= AnimationEventHandler;
            _animatorManager.Events.OnAnimationEvent += AnimationEventHandler;
            _animatorManager.Play(interactionSceneManager.Config.InteractionAnimDefinition);
            _animatorManager.OnAnimationEnded -= AnimationEndedHandler;
            _animatorManager.OnAnimationEnded += AnimationEndedHandler;
        }
        private void FinishInteraction()
        {
            _interaction.FinishInteraction();
            _interaction = null;
        }
        private void AnimationEventHandler(string p_eventName)
        {
            // One-shot handler that detaches itself, so only the first animation event raises
            // OnPicked.
            _animatorManager.Events.OnAnimationEvent -= AnimationEventHandler;
            OnPicked?.Invoke(this);
        }
        private void AnimationEndedHandler(string p_animation)
        {
            _animatorManager.OnAnimationEnded -= AnimationEndedHandler;
            _interaction.IsDelayed = false;
            IEquipmentPlayerManager userEquipmentManager = _interaction.Instigator.Container.GetElement<IEquipmentPlayerManager>();
            IAnimatorObjectManager userAnimatorManager = _interaction.Instigator.Container.GetElement<IAnimatorObjectManager>();
            // Relies on the second hand holding an item by the time the animation ends, and
            // switches the player's animator to that item's animation set.
            AnimationSetSO userAnimSet = userEquipmentManager.GetItemInSecondHand().ItemCategory.ItemAnimationSet;
            userAnimatorManager.EnterSet(userAnimSet);
            // Clearing _interaction lets this slot accept a new interaction.
            FinishInteraction();
        }
        
        public void Insert(BarItem p_barItem, float p_heatTime)
        {
            _barItem = p_barItem;
            _heatTime = p_heatTime;
            // Spawns the bar prefab as a child of the slot and zeroes its local position and
            // rotation so it sits at the slot origin.
            _barObject = UnityEngine.Object.Instantiate(_barItem.EquippableData.GetPrefab(), Container.GameObject.transform);
            _barObject.transform.localPosition = Vector3.zero;
            _barObject.transform.localRotation = Quaternion.identity;
            // Hands the bar the material of the spawned renderer.
            _barItem.SetMaterial(_barObject.GetComponentInChildren<Renderer>().material);
            Container.GameObject.SetActive(true);
        }
        public void Clear()
        {
            _barItem = null;
            Container.GameObject.SetActive(false);
            // Only the spawned visual is destroyed; the slot simply lets go of the BarItem.
            UnityEngine.Object.Destroy(_barObject);
        }
        public void Tick(float p_efficiency)
        {
            // Heat stops rising once it reaches 1. A bar must be inserted before this is called,
            // because _barItem is read without a null check.
            if(_barItem.Heat >= 1)
            {
                return;
            }
            // Each call adds (100 / heatTime) * (efficiency / 100) / 100 heat, whatever the frame
            // time. For example, heatTime 20 and efficiency 250 give 5 * 2.5 / 100 = 0.125 per
            // call.
            float heatPerSec = 100 / _heatTime;
            heatPerSec = heatPerSec * (p_efficiency / 100f);
            _barItem.ModifyHeat(heatPerSec / 100);
            // Listeners are told on every heating step, not only when heating completes.
            OnInteractableUpdate?.Invoke();
        }
        public void ReturnBarToInstigator()
        {
            // Reads the instigator of the current interaction, so this must run while _interaction
            // is set.
            IInventoryObjectManager instigatorInventory = _interaction.Instigator.Container.GetElement<IInventoryObjectManager>();
            // If the inventory refuses the bar, the method stops and nothing further is done.
            if(instigatorInventory.Add(_barItem) == false)
            {
                return;
            }
            IEquipmentPlayerManager instigatorEquipmentManager = _interaction.Instigator.Container.GetElement<IEquipmentPlayerManager>();
            Items.Data.ItemStack stack = instigatorInventory.GetStack(_barItem);
            // After equipping, the material is rebound to the renderer of the object now in the
            // second-hand slot.
            if (instigatorEquipmentManager.Equip(stack))
            {
                GameObject equippedObject = instigatorEquipmentManager.GetSecondHandSlot().GO;
                _barItem.SetMaterial(equippedObject.GetComponentInChildren<Renderer>().material);
            }
            // Only bars that still hold heat are handed to the scene-wide forge manager.
            if (_barItem.Heat > 0f)
            {
                IForgeSceneManager forgeSceneManager = Container.Scene.GetElement<IForgeSceneManager>();
                forgeSceneManager.AddBar(_barItem);
            }
        }
        /// <summary>
        /// Slot layout: 0 is the heat time and 1 whether a bar is present. Slots 2 to 6 hold the
        /// bar's ID, heat, timer, time and status, and are written only when a bar is present.
        /// </summary>
        public void Save(ISaveRegisterController p_register)
        {
            p_register.SetValue(0u, _heatTime);
            p_register.SetValue(1u, _barItem != null);
            if (_barItem != null)
            {
                p_register.SetValue(2u, _barItem.ID.GetUintID());
                p_register.SetValue(3u, _barItem.Heat);
                p_register.SetValue(4u, _barItem.Timer);
                p_register.SetValue(5u, _barItem.Time);
                p_register.SetValue(6u, (int)_barItem.Status);
            }
        }
        public void Load(ILoadRegisterController p_register)
        {
            // Values are read in the same slot order that Save writes them.
            float heatTime = p_register.GetValue<float>(0u);
            bool haveBarItem = p_register.GetValue<bool>(1u);
            UintID barID = p_register.GetValue<UintID>(2u);
            float barHeat = p_register.GetValue<float>(3u);
            float barTimer = p_register.GetValue<float>(4u);
            float barTime = p_register.GetValue<float>(5u);
            int barTimerStatus = p_register.GetValue<int>(6u);
            
            if (haveBarItem == false)
            {
                return;
            }
            // Rebuilds the bar from its item scheme in the project database and restores its state
            // before Insert spawns the visual and activates the slot.
            ItemSchemeSO scheme = Container.Scene.Project.Databases.GetDatabaseElement<ItemSchemeSO>(barID);
            BarItem barItem = scheme.CreateEntityInstance(Container.Scene) as BarItem;
            if (barItem == null)
            {
                // If the scheme does not produce a BarItem, the error is logged and the slot stays
                // empty.
                Debug.LogError("Failed to cast " + scheme.ElementName + " to BarItem");
                return;
            }
            barItem.Heat = barHeat;
            barItem.Timer = barTimer;
            barItem.Time = barTime;
            barItem.Status = (BarItem.TimerStatus)barTimerStatus;
            Insert(barItem, heatTime);
        }
    }
}
