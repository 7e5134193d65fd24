/*
 * Runs a herbal workstation panel with three processing slots. When the player's work-station
 * stage changes to a herbal stage and that stage starts, the panel hides the HUD, freezes
 * movement, shows the cursor, binds each slot view to the stage's processing slot and lists the
 * unlocked potion schemes. Picking a scheme builds one ingredient slot per ingredient row, and
 * each slot opens a chooser of that row's alternatives. Once every slot has an ingredient, the
 * process button takes the ingredients from the inventory and commits the scheme to the selected
 * slot. Clicking a finished slot adds its product to the inventory, and escape closes the chooser
 * first, then leaves the stage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Audio.Logic;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.Features.Interaction.Data.Elements;
using ElleLia.Tutorial.Notes.Logic;
using ElleLia.VF.Achievement.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Equipment.Data;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Movement.Logic;
using ElleLia.VF.Production.Logic;
using ElleLia.VF.Save.Data;
using ElleLia.VF.Settlement.Logic;
using ElleLia.VF.UI.Presentation;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation
{
	public partial class HerbalStationUiPanelController : PanelController
	{
		/// <summary>
		/// Invoked with the clicked scheme element, and every element's SelectButton is subscribed.
		/// It is reset to null whenever the list is rebuilt, so destroyed elements stop receiving
		/// it.
		/// </summary>
		private event Action<HerbalSchemeListElementRef> OnSchemeSelection;

		public HerbalStationUiPanelController(ref PanelControllerBaseData p_baseData,
			HerbalStationUiPanelSFXCollection p_sfxCollection) : base(ref p_baseData)
		{
			_sfxCollection = p_sfxCollection;
			_currentCamera = Camera.main;
			_audioManager = SceneContainer.GetElement<ISceneAudioManager>();
			_itemsDatabase = SceneContainer.Project.Databases.GetElement<ItemsDatabaseSO>();
			_workStationsSceneManager = SceneContainer.GetElement<IWorkStationsSceneManager>();
			_inputSceneManager = SceneContainer.GetElement<IInputSceneManager>();
			// Reports this panel's IsActive to the input manager, which ties UI input to the panel
			// being shown.
			_inputSceneManager.EnableUiInput += delegate { return IsActive; };

			_processSlots = new List<HerbalProcessSlotRef>();
			_ingredientSlots = new List<HerbalIngredientSlotRef>();
		}
		
		public override void OnStart()
		{
			var uiManager = SceneContainer.GetElement<IUiSceneManager>();
			_hudController = uiManager.GetPanel<HUDPanelController>();
			_playerMovementManager = SceneContainer.Project.Player.GetElement<IMovementPlayerManager>();
			_inventoryPlayerManager = SceneContainer.Project.Player.GetElement<IInventoryObjectManager>();
			_workStationUserManager = SceneContainer.Project.Player.GetElement<IWorkStationUserObjectManager>();
			// The panel opens only through this subscription, via StageChangedHandler and then the
			// stage's OnStarted event.
			_workStationUserManager.OnStageChanged += StageChangedHandler;

			// PanelElements 4 holds the details area, 2 the three process slots, 1 the scheme
			// list, 3 the ingredient slots and 5 the ingredient chooser.
			_potionName = PanelReferences.PanelElements[4].GetReference<TMPro.TextMeshProUGUI>("Title_Text");
			_potionDesc = PanelReferences.PanelElements[4].GetReference<TMPro.TextMeshProUGUI>("Desc_Text");
			_blockerImage = PanelReferences.PanelElements[4].GetReference<Image>("Blocker_Image");
			_processButton = PanelReferences.PanelElements[4].GetReference<Button>("Process_Button");
			_processButton.onClick.AddListener(ProcessButtonClickHandler);

			_processSlots.Add(PanelReferences.PanelElements[2].GetReference<HerbalProcessSlotRef>("Slot#0"));
			_processSlots.Add(PanelReferences.PanelElements[2].GetReference<HerbalProcessSlotRef>("Slot#1"));
			_processSlots.Add(PanelReferences.PanelElements[2].GetReference<HerbalProcessSlotRef>("Slot#2"));

			_itemInfoTooltip = Tooltips["Hovered_Item_Info (Tooltip)"];
			
			foreach (var slot in _processSlots)
			{
				slot.Initialize();
				// Each foreach iteration gets its own slot variable, so every button reports its
				// own slot.
				slot.Button.onClick.AddListener(() => { ProcessSlotClickHandler(slot); });
			}
		}
		
		public override void OnUpdate()
		{
			foreach (var slot in _processSlots)
			{
				slot.OnUpdate();
			}
		}
		
		public override void PreActivationLogic()
		{
			base.PreActivationLogic();
			
			_potionName.gameObject.SetActive(false);
			_potionDesc.gameObject.SetActive(false);
			_processButton.gameObject.SetActive(false);

			_selectedProcessSlot = null;
			foreach (var slot in _processSlots)
			{
				// Takes the first slot without a production scheme without highlighting it;
				// SelectFirstEmptySlot later also sets the highlight.
				if (_selectedProcessSlot == null && !slot.ProcessingSlot.HasProductionScheme)
					_selectedProcessSlot = slot;
				slot.OnShow();
			}
		}

		public override void DeactivationLogic()
		{
			base.DeactivationLogic();
			
			foreach (var slot in _processSlots) 
				slot.OnHide();
			ToggleTooltip(false, null);
			
			_selectedProcessSlot?.SetSelection(false);
			_selectedProcessSlot?.OnHide();
			// Dropping the ingredient slots means a reopened panel never shows stale choices from
			// the last visit.
			ClearIngredientsList();
		}

		private void StageChangedHandler(IWorkStationStageManager p_stageManager)
		{
			// Other stage kinds are ignored. StageStartedHandler unsubscribes itself, so it runs
			// once per herbal stage change.
			if (p_stageManager is not HerbalStageManager stationManager) return;
			_stageManager = stationManager;
			_stageManager.OnStarted += StageStartedHandler;
		}

		private bool StageStartedHandler(IWorkStationStageManager p_stageManager)
		{
			_stageManager.OnStarted -= StageStartedHandler;
			
			_hudController.ShowHidePanel(false, false);
			_playerMovementManager.ToggleFreeze(true);
			SetCursorAvailability(true);
			_inputSceneManager.UiInputLayout.ClosePanel.OnPerformed += InputEscapeHandler;
			
			// Needs the stage's ProcessingSlots to have at least as many entries as the three slot
			// views.
			for (int i = 0; i < _processSlots.Count; i++)
				_processSlots[i].SetLogicController(_stageManager.ProcessingSlots[i]);
 
			ShowHidePanel(true, false);
			CreatePotionList();
			SelectFirstEmptySlot();
			RefreshCurrentSlotInfo();
			RefreshButton();
			
			// When every slot is busy, nothing is selected, so the scheme list is disabled.
			if(_selectedProcessSlot == null)
				TogglePotionsList(false);
			return false;
		}

		/// <summary>
		/// Reverses the setup in StageStartedHandler. _stageManager is cleared only after
		/// ExitInteraction is called on it.
		/// </summary>
		private void ExitStage()
		{
			_stageManager.OnStarted -= StageStartedHandler;
			_inputSceneManager.UiInputLayout.ClosePanel.OnPerformed -= InputEscapeHandler;
			
			_hudController.ShowHidePanel(true, false);
			ShowHidePanel(false, true);
			_playerMovementManager.ToggleFreeze(false);
			SetCursorAvailability(false);
			_stageManager.ExitInteraction();
			_stageManager = null;
		}

		private void InputEscapeHandler()
		{
			// While the ingredient chooser is open, escape only closes it and the stage stays
			// active.
			if (PanelReferences.PanelElements[5].Transform.gameObject.activeInHierarchy)
			{
				CancelChooseIngredient();
				return;
			}
			ExitStage();
		}

		private void SelectFirstEmptySlot()
		{
			// Clears the old highlight first, so at most one slot is highlighted. The selection
			// stays null when every slot already has a scheme.
			_selectedProcessSlot?.SetSelection(false);
			_selectedProcessSlot = null;
			foreach (var slot in _processSlots)
			{
				if (!slot.ProcessingSlot.HasProductionScheme)
				{
					_selectedProcessSlot = slot;
					_selectedProcessSlot.SetSelection(true);
					return;
				}
			}
		}

		private void RefreshCurrentSlotInfo()
		{
			_potionName.gameObject.SetActive(false);
			_potionDesc.gameObject.SetActive(false);
			_processButton.gameObject.SetActive(false);

			if(_selectedProcessSlot == null)
				return;

			// A busy slot shows its committed recipe, an empty one shows the scheme picked from
			// the list, and with neither the details stay hidden.
			PotionProductionSchemeSO potion = null;
			if(_selectedProcessSlot.ProcessingSlot.HasProductionScheme)
				potion = _selectedProcessSlot.ProcessingSlot.PotionProduction;
			else if(_selectedProcessSlot.TempProductionScheme != null)
				potion = _selectedProcessSlot.TempProductionScheme;
			
			if(potion == null)
				return;
			
			_potionName.gameObject.SetActive(true);
			_potionDesc.gameObject.SetActive(true);
			_potionName.SetText(potion.Product.Data.Name);
			_potionDesc.SetText(potion.Product.Data.Description);
			_processButton.gameObject.SetActive(true);
		}

		private void ProcessSlotClickHandler(HerbalProcessSlotRef p_slot)
		{
			// Only finished slots react; clicking an empty or running slot does nothing and does
			// not change the selection.
			if (p_slot.ProcessingSlot.IsDone)
			{
				_audioManager.Post(_sfxCollection.SlotButtonSFX, _currentCamera.gameObject);
				
				var recipe = p_slot.ProcessingSlot.PotionProduction;
				var instance = _itemsDatabase.CreateEntityInstance(SceneContainer, recipe.ItemScheme.ElementID);

				// The modifier is read once here, and the handler keeps returning that captured
				// value.
				if (instance is BufferItem buffer)
				{
					var productionManager = SceneContainer.GetElement<IProductionSceneManager>();
					var potionValue = productionManager.GetPotionsModifier();
					buffer.OnGetEffectsModifier += () => potionValue;
				}
				
				_inventoryPlayerManager.Add(instance, recipe.Amount);
				p_slot.ProcessingSlot.TakeFromSlot();
				// No slot was selected because all were busy, so selection is searched again and
				// the scheme list is re-enabled.
				if (_selectedProcessSlot == null)
				{
					SelectFirstEmptySlot();
					RefreshCurrentSlotInfo();
					RefreshButton();
					TogglePotionsList(true);
				}
			}
		}

		private void RefreshButton()
		{
			_processButton.interactable = false;
			_blockerImage.gameObject.SetActive(true);
			// The button stays disabled when there are no ingredient slots or when any slot still
			// has no chosen ingredient.
			if (_ingredientSlots.Count == 0) return;
			foreach (var slot in _ingredientSlots)
			{
				if(slot.Ingredient == null)
					return;
			}
			
			_processButton.interactable = true;
			_blockerImage.gameObject.SetActive(false);
		}

		private void ProcessButtonClickHandler()
		{
			foreach (var slot in _ingredientSlots)
			{
				// Water is taken from the usage values of its stacks rather than as a count. For
				// example, needing 5 with stacks of 3 and 4 takes 3 from the first, which is
				// emptied, removed and replaced by its used-out item, then 2 from the second. The
				// loop breaks only on a stack from which nothing was taken.
				if (slot.Ingredient.Item.IsWaterScheme())
				{
					int waterAmount = slot.Ingredient.Amount;
					foreach (var itemStack in _inventoryPlayerManager.GetStacks(slot.Ingredient.Item))
					{
						var water = (BufferItem)itemStack.Item;
						// The smaller of the remaining need and the stack's usage is truncated to
						// int before it is subtracted from both.
						int cachedAmount = (int)Math.Min(waterAmount, water.UsageValue);
						waterAmount -= cachedAmount;
						water.UsageValue -= cachedAmount;
						if (water.UsageValue <= 0)
						{
							_inventoryPlayerManager.Remove(itemStack);
							_inventoryPlayerManager.Add(water.UsableData.UsedOutItem);
						}
						if (cachedAmount <= 0)
							break;
					}
				}
				else
				{
					_audioManager.Post(_sfxCollection.CraftButtonSFX, _currentCamera.gameObject);
					_inventoryPlayerManager.Remove(slot.Ingredient.Item, "", slot.Ingredient.Amount);
				}
			}
			
			// Relies on a selected slot with a temporary scheme. The button is enabled only after
			// ingredient slots exist, and those are built when a scheme is picked.
			_selectedProcessSlot.ProcessingSlot.SetRecipe(_selectedProcessSlot.TempProductionScheme);
			SelectFirstEmptySlot();

			// After the commit, the list stays usable only if another empty slot was found.
			TogglePotionsList(_selectedProcessSlot != null);
			ClearIngredientsList();
			RefreshButton();
			
			RefreshCurrentSlotInfo();
		}

		private void CreatePotionList()
		{
			OnSchemeSelection = null;
			PanelReferences.PanelElements[1].DestroyAllRuntimeElements();
			foreach (var potion in _stageManager.PotionSchemes)
			{
				// Schemes whose product the workstation manager reports as locked get no list
				// entry.
				if(_workStationsSceneManager.IsItemLocked(potion.Product))
					continue;
				
				var item = PanelReferences.PanelElements[1].AddRuntimeElement().GetComponent<HerbalSchemeListElementRef>();
				item.SetItemScheme(potion);
				item.Button.onClick.AddListener(() =>
				{
					SetPotionScheme(potion, item);
				});

				OnSchemeSelection += item.SelectButton;
			}
		}

		private void SetPotionScheme(PotionProductionSchemeSO p_potion, HerbalSchemeListElementRef p_schemeRef)
		{
			_audioManager.Post(_sfxCollection.SelectButtonSFX, _currentCamera.gameObject);
			
			// Picking a scheme closes any open chooser and rebuilds the ingredient slots, so
			// earlier ingredient choices are discarded. The button stays disabled until the new
			// slots are filled.
			PanelReferences.PanelElements[5].Transform.gameObject.SetActive(false);
			SetIngredientsList(p_potion);

			_selectedProcessSlot.SetTempProductionScheme(p_potion);

			_processButton.interactable = false;
			_blockerImage.gameObject.SetActive(true);
			OnSchemeSelection?.Invoke(p_schemeRef);
			
			RefreshCurrentSlotInfo();
		}

		private void TogglePotionsList(bool p_mode)
		{
			foreach (RectTransform item in PanelReferences.PanelElements[1].RuntimeElements)
			{
				item.GetComponent<HerbalSchemeListElementRef>().Button.interactable = p_mode;
				item.GetComponent<HerbalSchemeListElementRef>().DisabledFrame.gameObject.SetActive(!p_mode);
				// Passing null clears the highlight on every element.
				item.GetComponent<HerbalSchemeListElementRef>().SelectButton(null);
			}
		}

		private void ClearIngredientsList()
		{
			_ingredientSlots.Clear();
			PanelReferences.PanelElements[3].DestroyAllRuntimeElements();
		}

		private void SetIngredientsList(PotionProductionSchemeSO p_potion)
		{
			ClearIngredientsList();
			// Ingredients is two-dimensional: the first index is the ingredient row and the second
			// its alternatives. Only rows with at least one non-null entry get a slot; in a 3x2
			// array whose row 1 is all null, slots are made for rows 0 and 2.
			for (int i = 0; i < p_potion.Ingredients.GetLength(0); i++)
			{
				if (!IngredientExists(i)) continue;
				
				// The for variable is shared across iterations, so this copy gives each button its
				// own row index.
				int index = i;
				var ingredient = PanelReferences.PanelElements[3].AddRuntimeElement().GetComponent<HerbalIngredientSlotRef>();
				ingredient.Button.onClick.AddListener(() =>
				{
					ShowChooseIngredientList(ingredient, p_potion, index);
				});
				_ingredientSlots.Add(ingredient);
			}

			bool IngredientExists(int p_index)
			{
				for (int j = 0; j < p_potion.Ingredients.GetLength(1); j++)
				{
					if (p_potion.Ingredients[p_index, j] != null && p_potion.Ingredients[p_index, j].Item != null)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Sums the amounts chosen in every ingredient slot, including the one being edited, for
		/// the given item. With 10 in the inventory and 4 chosen elsewhere, the chooser shows 6.
		/// </summary>
		private int GetItemAmountInOtherSlots(ItemSchemeSO p_item)
		{
			int amount = 0;
			foreach (var slot in _ingredientSlots)
			{
				if(slot.Ingredient == null) continue;
				if(slot.Ingredient.Item == p_item)
					amount += slot.Ingredient.Amount;
			}
			return amount;
		}

		private void ShowChooseIngredientList(HerbalIngredientSlotRef p_ingredientSlot, PotionProductionSchemeSO p_potion, int p_index)
		{
			_audioManager.Post(_sfxCollection.SelectButtonSFX, _currentCamera.gameObject);
			
			PanelReferences.PanelElements[5].Transform.gameObject.SetActive(true);
			PanelReferences.PanelElements[5].DestroyAllRuntimeElements();

			for (int i = 0; i < p_potion.Ingredients.GetLength(1); i++)
			{
				var ingredient = p_potion.Ingredients[p_index, i];

				if (ingredient == null || ingredient.Item == null)
					continue;
				
				var item = PanelReferences.PanelElements[5].AddRuntimeElement().GetComponent<HerbalItemListElementRef>();
				var itemAmount = _inventoryPlayerManager.GetItemAmount(ingredient.Item);
				itemAmount -= GetItemAmountInOtherSlots(ingredient.Item);
				
				// For water, the count is replaced by the ceiling of the summed usage values of
				// its stacks, and amounts chosen in other slots are not subtracted.
				if (ingredient.Item.IsWaterScheme())
				{
					itemAmount = Mathf.CeilToInt(_inventoryPlayerManager.GetStacks(ingredient.Item).Sum(
						stack => (stack.Item as UsableItem).UsageValue));
				}
				
				// Availability is passed to the element for display only; the click listener is
				// added whether or not enough is held.
				bool available = itemAmount >= ingredient.Amount;
				
				item.SetIngredient(ingredient.Item, ingredient.Amount, itemAmount, available);
				item.Button.onClick.AddListener(() =>
				{
					SelectIngredientItem(p_ingredientSlot, ingredient);
				});

				// Both events forward their flag, so the tooltip shows or hides depending on the
				// value the publisher passes.
				item.GetComponent<TooltipEventPublisher>().OnMouseOver += delegate(bool p_flag)
				{
					ToggleTooltip(p_flag, ingredient.Item.Data.LocalizedName);
				};
				item.GetComponent<TooltipEventPublisher>().OnMouseExit += delegate(bool p_flag)
				{
					ToggleTooltip(p_flag, ingredient.Item.Data.LocalizedName);
				};
			}
		}
		
		private void CancelChooseIngredient()
		{
			PanelReferences.PanelElements[5].Transform.gameObject.SetActive(false);
			ToggleTooltip(false, null);
		}

		private void SelectIngredientItem(HerbalIngredientSlotRef p_ingredientSlot, PotionIngredient p_item)
		{
			_audioManager.Post(_sfxCollection.SelectButtonSFX, _currentCamera.gameObject);
			p_ingredientSlot.SetIngredient(p_item);
			CancelChooseIngredient();
			RefreshButton();
		}

		private void ToggleTooltip(bool p_mode, LocalizedString p_name)
		{
			if (p_mode)
			{
				// Only the name line is shown; the amount and statistics texts are hidden. The
				// name is read only when showing, so hiding with null is fine.
				_itemInfoTooltip.TooltipReferences.Texts["Name"].text = p_name.GetLocalizedString();
				_itemInfoTooltip.TooltipReferences.Texts["Amount"].gameObject.SetActive(false);
				_itemInfoTooltip.TooltipReferences.Texts["Statistics"].gameObject.SetActive(false);
				_itemInfoTooltip.ShowTooltipAndSnapToMouse();
			}
			else
			{
				_itemInfoTooltip.HideTooltip();
			}
		}
	}
}
