/*
 * Runs a tanner's cauldron work station. A player's recipe removes its resource from their
 * inventory, takes a free slot and starts a fuel-driven timer. When the timer ends, the product
 * appears as a pickable that glides to that slot's position. A slot stays occupied until its
 * product is picked up, so the number of PickablePositions caps both running batches and products
 * waiting to be collected. Fuel extinguish and refuel events flip a paused flag and turn the fire
 * effects and sound off and on, while Save and Load persist slot state by index, with child
 * registers for each slot timer and for the fuel controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.VFX;

using DG.Tweening;

using ModestTree;
using Zenject;

using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Log;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.Save.Data;

using ElleLia.VF.Production.Data;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.DateTime.Logic;
using ElleLia.VF.Save.Logic;
using ElleLia.VF.Settlement.Logic;
using ElleLia.VF.Interaction.Logic;
using ElleLia.VF.Extraction.Logic;

namespace ElleLia.VF.Production.Logic
{
	public sealed class TannersCauldronStageManager : WorkStationStageManager, ISavableObjectManager, IWorkStationStageFuelable
	{
		private readonly TannersCauldronConfigSO _config;
		private readonly TannersCauldronStageData _data;
		private readonly WorkStationFuelController _fuelController;
		private readonly IProductionSceneManager _productionManager;
		private readonly IDateTimeSceneManager _dateTimeManager;
		private readonly IPickableSceneManager _pickableSceneManager;
		private IInventoryObjectManager _instigatorInventoryManager;
		private ElleLia.Core.Animator.Logic.IAnimatorObjectManager _stageAnimatorManager;

		/// <summary>
		/// Tracks one batch: its timer, the recipe's index in Config.Recipes, and whether the timer
		/// has finished; the timer's finish sets IsDone and raises OnFinished, which the manager
		/// uses to spawn the product.
		/// </summary>
		private class ProcessSlot
        {
			public FuelControllerTimer Timer { get; }
			public int RecipeIndex { get; }
			public bool IsDone { get; private set; } = false;

			public event Action OnFinished;

			public ProcessSlot(FuelControllerTimer p_timer, int p_recipeIndex, bool p_isDone)
            {
				Timer = p_timer;
				RecipeIndex = p_recipeIndex;

				IsDone = p_isDone;

				Timer.OnFinish += SetAsDone;
			}

			public void SetAsDone()
            {
				IsDone = true;

				OnFinished?.Invoke();
            }
		}
		/// <summary>
		/// One entry per pickable position, with null meaning free; an entry is set when a batch
		/// starts and cleared when its product is picked up, or at once if the pickable cannot be
		/// created.
		/// </summary>
		private readonly ProcessSlot[] _slots;

		/// <summary>
		/// Count of batches whose timers have not finished; it gates relighting on refuel and
		/// triggers ExitProcess when it falls to zero.
		/// </summary>
		private int _workingSlots;
		/// <summary>
		/// True while fuel is out; it starts true, is flipped by the fuel controller's events, and
		/// Load restores the saved value.
		/// </summary>
		private bool _paused;

		#region ISavableObjectManager

		public string SaveRegisterID => "474ec316-cb33-41e0-9e03-0cc473a7b0d8";
		public bool CanSaveObject => true;

		#endregion

		#region IWorkStationStageFuelable

		public bool AlwaysUseFuel => false;
		/// <inheritdoc />
		public WorkStationFuelController FuelController => _fuelController;
		#endregion

		#region Animator

		internal ElleLia.Core.Animator.Logic.IAnimatorObjectManager StageAnimatorManager => _stageAnimatorManager;

		#endregion

		#region Public Members

		/// <summary>
		/// Get <see cref="TannersCauldronConfigSO"/>.
		/// </summary>
		public TannersCauldronConfigSO Config => _config;
		/// <summary>
		/// Checks if there's a free slot for more items.
		/// </summary>
		public bool CanAddToProduction => _slots.Any(x => x is null);

		/// <summary>
		/// Add a batch of materials to craft.
		/// </summary>
		internal void ProcessRecipe(TannersCauldronRecipe p_recipe)
        {
			// The user's inventory is cached on first use and cleared in OnEndInteract, so each
			// interaction session draws from whoever is using the station.
			if (_instigatorInventoryManager is null)
            {
				_instigatorInventoryManager = _currentUser.Container.GetElement<IInventoryObjectManager>();
            }

			// The first free slot wins.
			int slotIndex = 0;
			for (; slotIndex < _slots.Length; slotIndex++)
            {
				if (_slots[slotIndex] is null)
					break;
            }
			// Slots are checked before the inventory removal so materials are not taken when every
			// slot is full; the duration is then ProcessingTime times the tanning modifier,
			// clamped at zero and truncated, e.g. 120 × 0.75 gives 90.
			if (slotIndex >= _slots.Length)
				return;

			// Try to remove materials from inventory
			if (!_instigatorInventoryManager.Remove(p_recipe.Resource, ""))
				return;

			// Calculate processing time
			ulong processingTimeSeconds = (ulong)Mathf.Max(0f, 
				_config.ProcessingTime * _productionManager.GetTanningCauldronTimeModifier());

			// Create timer
			FuelControllerTimer timer = _fuelController.CreateTimer(processingTimeSeconds);

			// Create and store slot
			_slots[slotIndex] = new ProcessSlot(timer, _config.Recipes.IndexOf(p_recipe), false);
			// The handler captures this call's slot index and recipe, so the product goes to the
			// position the batch occupied.
			_slots[slotIndex].OnFinished += () => FinishProcessing(p_recipe, slotIndex);
			// Counted as working until FinishProcessing decrements it.
			_workingSlots++;

			Process();
		}

		/// <summary>
		/// Event invoked when a recipe has been processed.
		/// </summary>
		public event Action<TannersCauldronRecipe> OnCompletedRecipe;

		#endregion

		#region Constructor

		/// <inheritdoc />
		public TannersCauldronStageManager(
			IObjectContainer p_container,
			TannersCauldronConfigSO p_config,
			TannersCauldronStageData p_stageData) : base(p_container, p_config, p_stageData)
		{
			_config = p_config;
			_data = p_stageData;

			_productionManager = _container.Scene.GetElement<IProductionSceneManager>();
			_dateTimeManager = _container.Scene.GetElement<IDateTimeSceneManager>();
			_pickableSceneManager = _container.Scene.GetElement<IPickableSceneManager>();

			// Uses the first registered fuel resource database; this controller also creates the
			// batch timers in ProcessRecipe and Load.
			_fuelController = new WorkStationFuelController(
				_container.Scene.Project.Databases.GetDatabasesOfType<WorkStationFuelResourceDatabaseSO>()[0],
				_dateTimeManager, p_config.BurningTimeMultiplier, AlwaysUseFuel);
			_fuelController.OnExtinguished += FuelControllerExtinguishedHandler;
			_fuelController.OnFuelAdded += FuelControllerRefuelledHandler;
			
			// Starts paused with the leather object hidden and effects off; refuelling, OnProcess
			// or loading with fuel left turns them on.
			_autoExitInteraction = false;
			_paused = true;
			_data.LeatherAnimObject.SetActive(false);
			DisableVFX();

			// One slot per pickable position, all free.
			_slots = new ProcessSlot[_data.PickablePositions.Length];
		}

		#endregion

		#region Members

		protected override void OnDisposed()
		{
			FuelController.OnDisposed();
		}

		#endregion

		#region Interactable

		protected override void OnStartInteract()
		{
			// The player stays frozen for the whole interaction and is unfrozen in OnEndInteract.
			_interaction.Instigator.Container
				.GetElement<ElleLia.VF.Movement.Logic.IMovementPlayerManager>()
					.ToggleFreeze(true);

			// The cast throws InvalidCastException if the user is not a
			// WorkStationUserPlayerManager.
			_stageAnimatorManager = ((WorkStationUserPlayerManager)User).StageAnimatorManager;
		}

		protected override void OnProcess()
		{
			// Fire effects start only while fuel burns; the leather object is shown regardless.
			if (!_paused)
            {
				EnableVFX();
            }
			_data.LeatherAnimObject.SetActive(true);
		}

		protected override void OnExitProcess()
        {
			DisableVFX();
		}

		protected override void OnEndInteract()
		{
			_interaction.Instigator.Container
				.GetElement<ElleLia.VF.Movement.Logic.IMovementPlayerManager>()
					.ToggleFreeze(false);

			_data.LeatherAnimObject.SetActive(false);
			// Clearing the cached animator and inventory makes the next interaction resolve them
			// from its own user.
			_stageAnimatorManager = null;
			_instigatorInventoryManager = null;
		}

		#endregion

		#region VFX control methods

		private void DisableVFX()
		{
			// Effects exposing an IsActive bool are switched through it, and the rest are stopped
			// directly; the fire loop sound stops with them.
			foreach (var visualEffect in _data.VisualEffects.GetComponentsInChildren<VisualEffect>())
			{
				if (visualEffect.HasBool("IsActive"))
				{
					visualEffect.SetBool("IsActive", false);
				}
				else
				{
					visualEffect.Stop();
				}
			}

			_audioManager.Stop(_config.FireLoopSfx, _container.GameObject);
		}

		/// <summary>
		/// Mirrors DisableVFX by setting IsActive where present, otherwise playing the effect, and
		/// posting the fire loop sound.
		/// </summary>
		private void EnableVFX()
		{
			foreach (var visualEffect in _data.VisualEffects.GetComponentsInChildren<VisualEffect>())
			{
				if (visualEffect.HasBool("IsActive"))
				{
					visualEffect.SetBool("IsActive", true);
				}
				else
				{
					visualEffect.Play();
				}
			}

			_audioManager.Post(_config.FireLoopSfx, _container.GameObject);
		}

		private void FuelControllerExtinguishedHandler(WorkStationFuelController p_controller)
		{
			// The guard makes repeated extinguish events do nothing.
			if (_paused)
				return;

			_paused = true;
			DisableVFX();
		}

		private void FuelControllerRefuelledHandler(WorkStationFuelController p_controller)
		{
			if (!_paused)
				return;

			_paused = false;

			// Refuelling with no batch running only unpauses; OnProcess lights the effects later.
			if (_workingSlots > 0)
            {
				EnableVFX();
			}
		}

		#endregion

		#region Members

		/// <summary>
		/// Finish procession of a recipe.
		/// </summary>
		private void FinishProcessing(TannersCauldronRecipe p_recipe, int p_slotIndex)
        {
			// Listeners are notified before the pickable is spawned, even if spawning fails.
			OnCompletedRecipe?.Invoke(p_recipe);

			// Clamped at zero; when the last running batch finishes, the stage leaves processing.
			_workingSlots = Math.Max(0, _workingSlots - 1);
			if (_workingSlots == 0)
			{
				ExitProcess();
			}

			// Create pickable
			var item = _pickableSceneManager.CreatePickable(p_recipe.Prefab);
			if (item is null)
            {
				Debug.LogError($"Failed to create pickable for \"{p_recipe.Product}\"");

				// Freed at once, since no pickable exists to clear it when picked.
				_slots[p_slotIndex] = null;
				return;
            }

			// Set position & rotation
			Transform transform = item.Container.GameObject.transform;
			// The product starts at the shared spawn point with the slot's rotation and tweens to
			// the slot's position over 2.5 seconds with InOutQuart easing.
			transform.position = _data.PickableSpawn.position;
			transform.rotation = _data.PickablePositions[p_slotIndex].rotation;
			transform.DOMove(_data.PickablePositions[p_slotIndex].position, 2.5f)
				.SetEase(Ease.InOutQuart);

			// Clear process slot
			item.OnPicked += (_, _) => _slots[p_slotIndex] = null;
		}

		#endregion

		#region ISavableObjectManager

		public void Save(ISaveRegisterController p_register)
        {
			// Each occupied slot gets a child register for its timer, and the fuel controller gets
			// one too; their Guids are stored so Load can find them.
			Guid[] childRegisterGuidSet = new Guid[_slots.Length];
			for (int i = 0; i < _slots.Length; i++)
            {
				if (_slots[i] is null)
					continue;

				int loopI = i;
				childRegisterGuidSet[loopI] = p_register.CreateRuntimeRegister(FuelControllerTimer.SAVE_REGISTER_ID);
				p_register.SubscribeRuntimeRegisterSaveCallback(
					childRegisterGuidSet[loopI], _slots[loopI].Timer.Save);
			}

			Guid timerRegisterGuid = p_register.CreateRuntimeRegister(WorkStationFuelController.SAVE_REGISTER_ID);
			p_register.SubscribeRuntimeRegisterSaveCallback(timerRegisterGuid, _fuelController.Save);

			// Keys 0–7 hold the working count, paused flag, per-slot filled flags, done flags,
			// recipe indexes (0 for free slots), timer register Guids, IsProcessing and the fuel
			// register Guid.
			p_register.SetValue(0, _workingSlots, false);
			p_register.SetValue(1, _paused, false);
			p_register.SetValue(2, _slots.Select(x => x is not null).ToArray(), false);
			p_register.SetValue(3, _slots.Select(x => x?.IsDone ?? false).ToArray(), false);
			p_register.SetValue(4, _slots.Select(x => x?.RecipeIndex ?? 0).ToArray(), false);
			p_register.SetValue(5, childRegisterGuidSet, false);
			p_register.SetValue(6, IsProcessing, false);
			p_register.SetValue(7, timerRegisterGuid, false);
		}

		public void Load(ILoadRegisterController p_register)
		{
			_workingSlots = p_register.GetValue<int>(0);
			// The remaining values are read in the order Save wrote them.
			_paused = p_register.GetValue<bool>();

			var isFilled = p_register.GetValue<bool[]>();
			var isDone = p_register.GetValue<bool[]>();
			var recipeIndex = p_register.GetValue<int[]>();
			var childRegisterGuids = p_register.GetValue<Guid[]>();

			bool isProcessing = p_register.GetValue<bool>();
			Guid timerRegisterGuid = p_register.GetValue<Guid>();

			// The fuel controller is restored from its child register, and after loading completes
			// the effects are relit if fuel remains.
			p_register.SubscribeRuntimeRegisterLoadCallback(
				timerRegisterGuid,
				(register) =>
				{
					_fuelController.Load(register);

					// VFX are off by default. Start them up if there's still fuel after reloading
					register.SubscribePostLoadedCallback(() =>
					{
						if (FuelController.HasFuel())
						{
							EnableVFX();
						}
					});
				});

			for (int i = 0; i < _slots.Length; i++)
			{
				// A done slot's product lies in the world, loaded with the pickables.
				if (!isFilled[i] || isDone[i])
				{
					_slots[i] = null;
					continue;
				}

				// The copied index lets each callback rebuild its own slot, with the timer bound
				// to the fuel controller and the recipe looked up by its saved index.
				int loopI = i;
				p_register.SubscribeRuntimeRegisterLoadCallback(childRegisterGuids[i],
					(register) =>
                {
					var timer = FuelControllerTimer.CreateAndLoad(register, FuelController, _dateTimeManager);
					_slots[loopI] = new ProcessSlot(timer, recipeIndex[loopI], isDone[loopI]);
					_slots[loopI].OnFinished += () =>
						FinishProcessing(_config.Recipes[recipeIndex[loopI]], loopI);
				});
			}

			// Restores the processing state and notifies listeners.
			if (isProcessing)
            {
				IsProcessing = true;
				PublishOnProcessing();
			}
		}

		#endregion
	}
}
