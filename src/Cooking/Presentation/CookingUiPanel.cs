/*
 * Runs the cooking workstation panel. The panel opens when the player's workstation user reports a
 * cooking stage and that stage starts interaction. It builds the recipe list, lets the player fill
 * each ingredient slot from a popup, and hands the chosen recipe and ingredients to the stage
 * manager. When the stage is a CookingProcessStageManager, finished orders go into parallel
 * processing slots and can use a fuel popup. Any other cooking stage runs one crafting job at a
 * time, driven by its OnProcessing, OnBroken and OnExited events, with a progress bar and a cancel
 * button. _stageManager, _selectedRecipe, the _ingredientsInSlots map and the _isProcessingManager
 * flag are shared by all handlers, and OnUpdate polls them every frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Production.Cooking.Data;
using ElleLia.VF.Production.Cooking.Logic;
using ElleLia.VF.Production.Presentation;
using ElleLia.VF.Settlement.Logic;
using ElleLia.VF.Settlement.Presentation;
using ElleLia.VF.UI.Presentation;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Cooking.Presentation
{
   public partial class CookingUiPanel
       : PanelController
   {
      /// <summary>
      /// Resolves UI parts by fixed PanelElements positions: 1 recipes, 2 ingredient slots, 3
      /// ingredient popup, 4 processing slots and cooking icon, 5 recipe details, 6 fuel popup. The
      /// panel never opens itself here; it waits for the stage subscriptions below.
      /// </summary>
      public override void OnStart()
      {
         base.OnStart();
         
         _recipesListElement = PanelReferences.PanelElements[1];
         _ingredientsListElement = PanelReferences.PanelElements[2];
         _ingredientsPopupElement = PanelReferences.PanelElements[3];
         _processSlotsElement = PanelReferences.PanelElements[4];

         _cookingIcon = PanelReferences.PanelElements[4].GetReference<Image>("Icon");
         
         _recipeTitleText = PanelReferences.PanelElements[5].GetReference<TextMeshProUGUI>("Title_Text");
         _recipeDescriptionText = PanelReferences.PanelElements[5].GetReference<TextMeshProUGUI>("Desc_Text");
         _recipeItemIcon = PanelReferences.PanelElements[5].GetReference<Image>("Item_Icon");
         _processButton = PanelReferences.PanelElements[5].GetReference<Button>("Process_Button");

         _processButtonText = PanelReferences.PanelElements[5].GetReference<TextMeshProUGUI>("Craft_Button_Text");
         _cancelButtonText = PanelReferences.PanelElements[5].GetReference<TextMeshProUGUI>("Cancel_Button_Text");
         
         _processGroup = PanelReferences.PanelElements[5].GetReference<CanvasGroup>("Process_Group");

         _fuelButton = PanelReferences.PanelElements[5].GetReference<CookingFuelButton>("Fuel_Button");
         // The fuel button only asks for the popup; OpenFuelPopup rebuilds the popup's contents
         // every time it is opened.
         _fuelButton.OnShowFuelPopup += OpenFuelPopup;

         _craftingProgress = PanelReferences.PanelElements[5].GetReference<Image>("Crafting_Progress");
         
         _selectFuelPopupElement = PanelReferences.PanelElements[6];
         _confirmFuelPopupButton = _selectFuelPopupElement.GetReference<Button>("Confirm_Button");
         _cancelFuelPopupButton = _selectFuelPopupElement.GetReference<Button>("Cancel_Button");
         _confirmButtonPopupGroup = _selectFuelPopupElement.GetReference<CanvasGroup>("Confirm_Button_Group");

         // Only cancel is wired once, because the confirm listener captures per-opening selection
         // state and is replaced in OpenFuelPopup.
         _cancelFuelPopupButton.onClick.AddListener(FuelPopupCancelHandler);

         var uiSceneManager = SceneContainer.GetElement<IUiSceneManager>();
         _hudController = uiSceneManager.GetPanel<HUDPanelController>();
         
         var workStationUserManager = SceneContainer.Project.Player.GetElement<IWorkStationUserObjectManager>();
         // Subscribed once for the panel's lifetime rather than per activation, so a stage start
         // can open the panel while it is inactive.
         workStationUserManager.OnStageChanged += StageChangedHandler;
         
         _allProcessingSlots = _processSlotsElement.Transform.GetComponentsInChildren<CookingUiProcessSlot>();
         _allIngredientSlots = _ingredientsListElement.Transform.GetComponentsInChildren<IngredientSlotRef>();

         _itemInfoTooltip = Tooltips["Hovered_Item_Info (Tooltip)"];

         // Index follows child order. SetupProcessSlots and ProcessButtonHandler match logic slots
         // to UI slots by comparing UiSlotIndex with this Index, so the child order must stay
         // stable between openings.
         for (var i = 0; i < _allProcessingSlots.Length; i++)
         {
            _allProcessingSlots[i].Index = i;
         }
      }

      public override void ActivationLogic()
      {
         base.ActivationLogic();
         
         // The HUD is hidden while the panel is open and shown again in DeactivationLogic.
         _hudController.ShowHidePanel(false, false);
         
         _playerInventory = SceneContainer.Project.Player.GetElement<IInventoryObjectManager>();

         for (var i = 0; i < _allProcessingSlots.Length; i++)
         {
            // Taking a product out of a processing slot changes the inventory, so recipe
            // availability is recomputed. DeactivationLogic unsubscribes, so repeated activations
            // do not stack handlers.
            _allProcessingSlots[i].OnSlotTake += RefreshRecipes;
         }
      }

      /// <summary>
      /// Returns every piece of UI and subscription state to idle, so the next StageStartedHandler
      /// starts clean.
      /// </summary>
      public override void DeactivationLogic()
      {
         base.DeactivationLogic();
         
         _hudController.ShowHidePanel(true, false);
         
         SetCursorAvailability(false);
         _processButton.interactable = false;
         _processGroup.alpha = DISABLED_ALPHA;
         _isProcessingManager = false;
         
         _processSlotsElement.Transform.gameObject.SetActive(false);
         _ingredientsPopupElement.Transform.gameObject.SetActive(false);
         // Removing a delegate that is not subscribed is a no-op for C# events, so this is fine
         // when the popup was never opened.
         _inputSceneManager.UiInputLayout.MouseLeftClick.OnPerformed -= OutOfBoundsInputChecker;
         
         ToggleTooltip(false, null);
      
         
         for (var i = 0; i < _allProcessingSlots.Length; i++)
         {
            _allProcessingSlots[i].OnSlotTake -= RefreshRecipes;
         }

         // _stageManager stays null until a cooking stage has been reported. In process mode these
         // crafting handlers were never added, and removing them does nothing.
         if (_stageManager != null)
         {
            _stageManager.OnProcessing -= StartCraftingProcessHandler;
            _stageManager.OnBroken -= FinishCraftingProcessHandler;
            _stageManager.OnExited -= FinishCraftingProcessHandler;
         }

         _isFuelProcessingManager = false;
         _fuelButton.Clear();
         
         _selectedRecipe = null;
         _recipeTitleText.text = string.Empty;
         _recipeDescriptionText.text = string.Empty;
         _recipeItemIcon.transform.parent.gameObject.SetActive(false);
         _processButton.gameObject.SetActive(false);
         
         // Dropping the listeners releases closures that still reference the previous recipe.
         foreach (var ingredientSlot in _allIngredientSlots)
         {
            ingredientSlot.Button.onClick.RemoveAllListeners();
            ingredientSlot.SetDisabled();
         }
      }

      /// <summary>
      /// Per-frame polling. Button availability is recomputed every frame, so any interactable
      /// value set elsewhere lasts only until the next update.
      /// </summary>
      public override void OnUpdate()
      {
         base.OnUpdate();
         
         if (IsActive == false)
         {
            return;
         }
         
         RefreshProcessButtonAvailability();

         // Crafting mode reads progress from CraftingProgress every frame instead of receiving it
         // through events.
         if (_isProcessingManager == false)
         {
            TickCraftingStage();
         }
         
         // In process mode, each UI slot advances its own display.
         if (_isProcessingManager)
         {
            foreach (var slot in _allProcessingSlots)
            {
               slot.Tick();
            }
         }

         if (_isFuelProcessingManager)
         {
            _fuelButton.Tick();
         }
      }
      
      /// <summary>
      /// Non-cooking stages are ignored, which leaves _stageManager pointing at the last cooking
      /// stage. The remove-then-add keeps exactly one subscription when the same stage is reported
      /// more than once.
      /// </summary>
      private void StageChangedHandler(IWorkStationStageManager p_stage)
      {
         if (p_stage is not CookingStageManager cookingManager)
         {
            return;
         }

         _stageManager = cookingManager;
         
         _stageManager.OnStartedInteraction -= StageStartedHandler;
         _stageManager.OnStartedInteraction += StageStartedHandler;
      }

      /// <summary>
      /// RemoveAllListeners also drops a BreakCraftingButtonHandler left over from an earlier
      /// crafting run. The mode is then chosen by the runtime type of _stageManager, and the recipe
      /// list is built only after the mode is set up.
      /// </summary>
      private void StageStartedHandler(IWorkStationStageManager p_stageManager)
      {
         ShowHidePanel(true, false);
         
         _processButton.onClick.RemoveAllListeners();
         _processButton.onClick.AddListener(ProcessButtonHandler);

         if (_stageManager is CookingProcessStageManager cookingProcessManager)
         {
            SetupProcessSlots(cookingProcessManager);
            _cookingIcon.sprite = cookingProcessManager.ProcessStageDefinition.CookingIcon;
         }
         else
         {
            SetupCraftingStage();
         }
         
         SetupRecipeLists();
         SetCursorAvailability(true);
      }

      /// <summary>
      /// OriginalIndex captures each button's creation position, so RefreshRecipes can restore that
      /// order after sorting. Each lambda captures its own buttonRef and recipe, because a foreach
      /// variable is scoped per iteration.
      /// </summary>
      private void SetupRecipeLists()
      {
         _recipesListElement.DestroyAllRuntimeElements();

         var recipes = _stageManager.Recipes;
         foreach (var recipe in recipes)
         {
            var buttonRef = _recipesListElement.AddRuntimeElement().GetComponent<RecipeButtonRef>();
            buttonRef.OriginalIndex = buttonRef.transform.GetSiblingIndex();
            buttonRef.CurrentRecipe = recipe;
            buttonRef.SelectionGroupRef.alpha = 0f;

            buttonRef.Text.SetText(recipe.Product.Data.Name);
            buttonRef.ItemIcon.sprite = recipe.Product.Data.Icon;
            
            buttonRef.Button.onClick.AddListener(() => { SelectedRecipeHandler(buttonRef, recipe); });
         }
         
         // Applies the initial availability styling and ordering.
         RefreshRecipes();
      }

      /// <summary>
      /// The first dimension holds ingredient positions and the second holds interchangeable
      /// alternatives, with null cells as padding. The recipe is available only when every position
      /// has at least one alternative the player can afford. Example: row 0 {flour×2}, row 1 {water
      /// 3, milk×1}. With 5 flour, one water stack of UsageValue 1 and 1 milk, row 0 passes on
      /// flour and row 1 passes on milk, so the result is true. With zero rows the result is true.
      /// </summary>
      private bool CheckIngredients(CookingRecipeSO.InterchangeableIngredient[,] p_interchangeableIngredients)
      {
         for (var i = 0; i < p_interchangeableIngredients.GetLength(0); i++)
         {
            bool hasStack = false;
            for (var j = 0; j < p_interchangeableIngredients.GetLength(1); j++)
            {
               var ingredient = p_interchangeableIngredients[i, j];
               if (ingredient == null)
               {
                  continue;
               }
               
               // Water items are checked only through HasEnoughWater. When that check fails, the
               // next condition excludes water, so water never falls back to a plain item count.
               if (ingredient.Item != null
                   && ingredient.Item.IsWaterScheme()
                   && HasEnoughWater(ingredient.Item, ingredient.Count))
               {
                  hasStack = true;
                  break;
               }
               
               if (ingredient.Item != null
                   && ingredient.Item.IsWaterScheme() == false
                   && _playerInventory.HasItem(ingredient.Item, requiredAmount: ingredient.Count))
               {
                  hasStack = true;
                  break;
               }
            }

            if (hasStack == false)
            {
               return false;
            }
         }

         return true;
      }
      /// <summary>
      /// Restyles each recipe button by affordability, then reorders them: affordable recipes
      /// first, each group in creation order. Moving each button to the last sibling in sorted
      /// order rebuilds the sequence. Example: A, B, C with B unaffordable becomes A, C, B.
      /// </summary>
      private void RefreshRecipes()
      {
         var allRecipesRef = new List<RecipeButtonRef>();
         foreach (RectTransform element in _recipesListElement.RuntimeElements)
         {
            var buttonRef = element.GetComponent<RecipeButtonRef>();
            allRecipesRef.Add(buttonRef);
            
            var hasStack = CheckIngredients(buttonRef.CurrentRecipe.InterchangeableIngredients);
            buttonRef.DisabledGroupRef.alpha = hasStack == false ? 1f : 0f;
            // IsDisabled only drives styling and sort order here; button interactability is set by
            // EnableRecipeList and DisableRecipeList.
            buttonRef.IsDisabled = hasStack == false;
            buttonRef.Text.color = hasStack == false ? _disabledRecipeColor : Color.white;
            buttonRef.ItemIcon.color = hasStack == false ? _disabledRecipeColor : Color.white;
         }

         // OrderBy on a bool puts false before true, so enabled recipes come first.
         var orderedRecipes = allRecipesRef   
            .OrderBy(recipe => recipe.IsDisabled)
            .ThenBy(recipe => recipe.OriginalIndex)
            .ToList();

         foreach (var buttonRef in orderedRecipes)
         {
            buttonRef.transform.SetAsLastSibling();
         }
      }

      /// <summary>
      /// Clears every highlight before marking the clicked button. It closes the ingredient popup
      /// and rebuilds the ingredient slots, which discards earlier picks. The button label is reset
      /// to the process text. _selectedRecipe is read by the next per-frame availability check.
      /// </summary>
      private void SelectedRecipeHandler(RecipeButtonRef p_buttonRef, CookingRecipeSO p_recipe)
      {
         _audioManager.Post(_sfxCollection.SelectButtonSFX, _currentCamera.gameObject);
         
         foreach (RectTransform runtimeElement in _recipesListElement.RuntimeElements)
         {
            runtimeElement.GetComponent<RecipeButtonRef>().SelectionGroupRef.alpha = 0f;
         }
         
         _ingredientsPopupElement.Transform.gameObject.SetActive(false);
         
         p_buttonRef.SelectionGroupRef.alpha = 1f;
         SetupIngredientButtons(p_recipe);

         _recipeTitleText.text = p_recipe.Product.Data.Name;
         _recipeDescriptionText.text = p_recipe.Product.Data.Description;
         _recipeItemIcon.sprite = p_recipe.Product.Data.Icon;
         _recipeItemIcon.transform.parent.gameObject.SetActive(true);
         _processButton.gameObject.SetActive(true);

         _processButtonText.gameObject.SetActive(true);
         _cancelButtonText.gameObject.SetActive(false);
         
         _selectedRecipe = p_recipe;
      }

      /// <summary>
      /// Used when a crafting run ends; RefreshRecipes then reapplies styling against the current
      /// inventory.
      /// </summary>
      private void EnableRecipeList()
      {
         foreach (RectTransform element in _recipesListElement.RuntimeElements)
         {
            element.GetComponent<RecipeButtonRef>().Button.interactable = true;
         }
         
         RefreshRecipes();
      }

      /// <summary>
      /// Used while a crafting run is active, so the recipe cannot change mid-run.
      /// </summary>
      private void DisableRecipeList()
      {
         foreach (RectTransform element in _recipesListElement.RuntimeElements)
         {
            element.GetComponent<RecipeButtonRef>().Button.interactable = false;
         }
         
         RefreshRecipes();
      }

      /// <summary>
      /// This runs only while RefreshProcessButtonAvailability allows the button, so every slot
      /// value is expected to be filled.
      /// </summary>
      private void ProcessButtonHandler()
      {
         _audioManager.Post(_sfxCollection.CraftButtonSFX, _currentCamera.gameObject);
         
         var selectedIngredients = _ingredientsInSlots
            .Select(x => x.Value)
            .ToList();

         _stageManager.ProcessRecipe(_selectedRecipe, selectedIngredients);
         
         // In process mode, the newest logic slot is taken as the last element of ProcessingSlots.
         // It is bound to the first free UI slot, and that slot's Index is recorded so
         // SetupProcessSlots can reattach it when the panel is reopened.
         if (_isProcessingManager)
         {
            var emptySlot = _allProcessingSlots.FirstOrDefault(slot => slot.IsEmpty);
            if (emptySlot == null)
            {
               Debug.LogError($"Failed to found empty processing slot for recpie!!");
               return;
            }
            
            var processManager = (CookingProcessStageManager)_stageManager;
            processManager.ProcessingSlots[^1].UiSlotIndex = emptySlot.Index;
            emptySlot.SetupLogicSlot(processManager.ProcessingSlots[^1], _sfxCollection, _currentCamera, _audioManager);
         }
         
         // Picks the player can no longer afford are cleared first, then the recipe list is
         // restyled for the reduced inventory.
         RefreshIngredientsAvailability();
         RefreshRecipes();
      }

      /// <summary>
      /// The button is allowed only when a recipe is selected and every seeded slot has an
      /// ingredient; process mode also needs a free UI processing slot. Example: a 3-row recipe
      /// with 2 slots filled gives false and DISABLED_ALPHA. An empty map counts as all filled.
      /// </summary>
      private void RefreshProcessButtonAvailability()
      {
         var manageProcessButtonAllowed = _selectedRecipe != null && _ingredientsInSlots
            .All(x => x.Value != null);

         if (manageProcessButtonAllowed && _isProcessingManager)
         {
            manageProcessButtonAllowed = _allProcessingSlots.Any(slot => slot.IsEmpty);
         }
         
         _processButton.interactable = manageProcessButtonAllowed;
         _processGroup.alpha = manageProcessButtonAllowed ? 1f : DISABLED_ALPHA;
      }

      #region CraftingStage

      /// <summary>
      /// Both a broken run and an exit restore the idle state through the same handler.
      /// DeactivationLogic removes all three subscriptions.
      /// </summary>
      private void SetupCraftingStage()
      {
         _stageManager.OnProcessing += StartCraftingProcessHandler;
         _stageManager.OnBroken += FinishCraftingProcessHandler;
         _stageManager.OnExited += FinishCraftingProcessHandler;
      }
      
      /// <summary>
      /// Unity clamps fillAmount to 0..1.
      /// </summary>
      private void TickCraftingStage()
      {
         _craftingProgress.fillAmount = _stageManager.CraftingProgress;
      }

      /// <summary>
      /// Turns the process button into a cancel button and locks the recipe list and ingredient
      /// slots for the run.
      /// </summary>
      private void StartCraftingProcessHandler(IWorkStationStageManager p_stageManager)
      {
         _processButton.onClick.RemoveListener(ProcessButtonHandler);
         _processButton.onClick.AddListener(BreakCraftingButtonHandler);
         
         DisableRecipeList();
         BlockIngredients();

         _processButtonText.gameObject.SetActive(false);
         _cancelButtonText.gameObject.SetActive(true);
         
         _processButton.interactable = true;
         _craftingProgress.gameObject.SetActive(true);
         _craftingProgress.fillAmount = 0f;
      }

      /// <summary>
      /// Reverses StartCraftingProcessHandler. Ingredient picks are rechecked because the run
      /// consumed items.
      /// </summary>
      private void FinishCraftingProcessHandler(IWorkStationStageManager p_stageManager)
      {
         _processButton.onClick.AddListener(ProcessButtonHandler);
         _processButton.onClick.RemoveListener(BreakCraftingButtonHandler);
         
         EnableRecipeList();
         UnblockIngredients();
         
         _processButtonText.gameObject.SetActive(true);
         _cancelButtonText.gameObject.SetActive(false);
         
         RefreshIngredientsAvailability();
         RefreshProcessButtonAvailability();
         
         _craftingProgress.gameObject.SetActive(false);
         _craftingProgress.fillAmount = 0f;
      }

      /// <summary>
      /// Does nothing except play the sound in process mode; in crafting mode it breaks only a run
      /// that is in progress.
      /// </summary>
      private void BreakCraftingButtonHandler()
      {
         _audioManager.Post(_sfxCollection.CraftButtonSFX, _currentCamera.gameObject);
         
         if (_isProcessingManager)
         {
            return;
         }
         
         if (_stageManager.IsProcessing)
         {
            _stageManager.BreakProcess();
         }
      }

      /// <summary>
      /// Returns whether the escape press may go on to close popups or exit. When a crafting run is
      /// active, escape cancels it and is consumed by returning false.
      /// </summary>
      private bool CraftingProcessEscapeHandler()
      {
         if (_isProcessingManager)
         {
            return true;
         }
         
         if (_stageManager.IsProcessing)
         {
            _stageManager.BreakProcess();
            return false;
         }

         return true;
      }

      #endregion

      #region ProcessStage

      /// <summary>
      /// Each UI slot is cleared and then reattached to the logic slot whose UiSlotIndex matches
      /// its Index. Processes that kept running while the panel was closed reappear in the same UI
      /// slot.
      /// </summary>
      private void SetupProcessSlots(CookingProcessStageManager p_processManager)
      {
         _isProcessingManager = true;
         _processSlotsElement.Transform.gameObject.SetActive(true);

         foreach (var slot in _allProcessingSlots)
         {
            slot.StageManager = p_processManager;
            slot.Clear();

            var logicSlot = p_processManager.ProcessingSlots.FirstOrDefault(logicSlot => logicSlot.UiSlotIndex == slot.Index);
            if (logicSlot != null)
            {
               slot.SetupLogicSlot(logicSlot, _sfxCollection, _currentCamera, _audioManager);
            }
         }

         if (p_processManager.ProcessStageDefinition.Fuel.Enabled)
         {
            SetupProcessFuel(p_processManager);
         }
         else
         {
            _fuelButton.gameObject.SetActive(false);
         }
      }

      /// <summary>
      /// Setting _isFuelProcessingManager makes OnUpdate tick the fuel button.
      /// </summary>
      private void SetupProcessFuel(CookingProcessStageManager p_processManager)
      {
         _fuelButton.gameObject.SetActive(true);
         _isFuelProcessingManager = true;
         
         _fuelButton.SetupManager(p_processManager, _sfxCollection, _currentCamera, _audioManager);
      }

      /// <summary>
      /// The fuel is removed from the inventory before it is credited, so a failed removal adds
      /// nothing. Confirm is interactable only when at least one unit is selected, so p_fuelStack
      /// is set by then.
      /// </summary>
      private void FuelPopupConfirmHandler(ItemStack p_fuelStack, int p_amount)
      {
         _audioManager.Post(_sfxCollection.ConfirmButtonSFX, _currentCamera.gameObject);
         
         _selectFuelPopupElement.Transform.gameObject.SetActive(false);

         if (_playerInventory.Remove(p_fuelStack.Item, p_amount) == false)
         {
            Debug.LogError($"Failed to remove {p_amount} of {p_fuelStack.Item.Name} [{p_fuelStack.Item.ID.ToHex()}] from player inventory!!");
            return;
         }
         
         var processManager = (CookingProcessStageManager)_stageManager;
         
         processManager.FuelController.AddResource(p_fuelStack.Item, p_amount);
      }

      private void FuelPopupCancelHandler()
      {
         _audioManager.Post(_sfxCollection.CancelButtonSFX, _currentCamera.gameObject);
         _selectFuelPopupElement.Transform.gameObject.SetActive(false);
      }

      /// <summary>
      /// Lists each fuel type from the resource database that the player holds. Only one type can
      /// be chosen per opening: a plus press disables every plus button, then re-enables only its
      /// own while the count is below the stack amount. Example with a 3-stack: 1, 2, 3, then plus
      /// is disabled. Going back to zero unlocks all types.
      /// </summary>
      private void OpenFuelPopup()
      {
         _selectFuelPopupElement.Transform.gameObject.SetActive(true);
         _selectFuelPopupElement.DestroyAllRuntimeElements();
         
         var processManager = (CookingProcessStageManager)_stageManager;
         var selectedAmount = 0;
         ItemStack selectedFuel = null;
         var fuelUiItems = new List<FuelUiItem>();
         
         foreach (var resource in processManager.FuelController.ResourceDatabase.Elements)
         {
            var stack = _playerInventory.GetStack(resource.ItemScheme);
            if (stack == null)
            {
               // A null stack means the player holds none of this fuel, so no entry is created.
               continue;
            }
            
            var fuelItem = _selectFuelPopupElement.AddRuntimeElement().GetComponent<FuelUiItem>();
            fuelItem.UpdateValues(stack.Item, stack.Amount);
            fuelItem.MinusButton.interactable = false;
            fuelItem.PlusButton.interactable = true;
            fuelUiItems.Add(fuelItem);

            fuelItem.PlusButton.onClick.AddListener(() =>
            {
               _audioManager.Post(_sfxCollection.ChangeValueButtonSFX, _currentCamera.gameObject);
               foreach (var ui in fuelUiItems)
               {
                  ui.PlusButton.interactable = false;
               }

               selectedAmount++;
               fuelItem.IncreaseCounter();
               
               selectedFuel = stack;
               _confirmFuelPopupButton.interactable = true;
               _confirmButtonPopupGroup.alpha = 1f;

               fuelItem.MinusButton.interactable = true;
               // The cap is the amount in the player's stack, so the selection never exceeds what
               // can be removed.
               fuelItem.PlusButton.interactable = selectedAmount < stack.Amount;
            });
            
            fuelItem.MinusButton.onClick.AddListener(() =>
            {
               _audioManager.Post(_sfxCollection.ChangeValueButtonSFX, _currentCamera.gameObject);
               selectedAmount--;
               fuelItem.DecreaseCounter();
               
               // Minus is enabled only after a plus press, so the count cannot go below zero
               // through these buttons.
               if (selectedAmount == 0)
               {
                  _confirmFuelPopupButton.interactable = false;
                  _confirmButtonPopupGroup.alpha = DISABLED_ALPHA;

                  fuelItem.MinusButton.interactable = false;

                  selectedFuel = null;

                  foreach (var ui in fuelUiItems)
                  {
                     ui.PlusButton.interactable = true;
                  }
               }
            });
         }

         _confirmFuelPopupButton.interactable = false;
         _confirmButtonPopupGroup.alpha = DISABLED_ALPHA;
         _confirmFuelPopupButton.onClick.RemoveAllListeners();
         // The closure captures the locals themselves, so it reads selectedFuel and selectedAmount
         // as they are at click time. RemoveAllListeners drops the handler left from the previous
         // opening.
         _confirmFuelPopupButton.onClick.AddListener(() => FuelPopupConfirmHandler(selectedFuel, selectedAmount));
      }

      #endregion

      /// <summary>
      /// Seeds one null entry per recipe row, so RefreshProcessButtonAvailability treats those rows
      /// as unfilled. When the recipe has more rows than UI slots, it logs and stops, and the extra
      /// rows get no entry.
      /// </summary>
      private void SetupIngredientButtons(CookingRecipeSO p_recipe)
      {
         _ingredientsInSlots.Clear();

         foreach (var ingredientUiSlot in _allIngredientSlots)
         {
            ingredientUiSlot.Button.onClick.RemoveAllListeners();
            ingredientUiSlot.SetDisabled();
         }

         for (var i = 0; i < p_recipe.InterchangeableIngredients.GetLength(0); i++)
         {
            if (_allIngredientSlots.Length <= i)
            {
               Debug.LogError($"There is less ingredient UI slots [{_allIngredientSlots.Length}] than in cooking recipe \"{p_recipe.name}\"!!!");
               return;
            }
            
            _ingredientsInSlots[_allIngredientSlots[i]] = null;
            
            // The copy is needed because a for-loop variable is shared by all closures; without it
            // every button would see the final i.
            var index = i;
            _allIngredientSlots[i].SetEnabled();
            _allIngredientSlots[i].Button.onClick.AddListener(() => ShowIngredientsPopup(_allIngredientSlots[index],  p_recipe, index));
         }
      }

      /// <summary>
      /// Places the popup horizontally under the clicked slot and lists the alternatives for that
      /// ingredient position. Only affordable alternatives get a click handler, but every one gets
      /// tooltip hooks. The outside-click checker closes the popup.
      /// </summary>
      private void ShowIngredientsPopup(IngredientSlotRef p_ingredientUiSlot, CookingRecipeSO p_recipe, int p_ingredientsColumn)
      {
         _audioManager.Post(_sfxCollection.SelectButtonSFX, _currentCamera.gameObject);
         
         _ingredientsPopupElement.Transform.gameObject.SetActive(true);
         _inputSceneManager.UiInputLayout.MouseLeftClick.OnPerformed += OutOfBoundsInputChecker;

         var popupPosition = _ingredientsPopupElement.Transform.position;
         popupPosition.x = p_ingredientUiSlot.gameObject.transform.position.x;
         _ingredientsPopupElement.Transform.position = popupPosition;
         
         _ingredientsPopupElement.DestroyAllRuntimeElements();
         
         for (var i = 0; i < p_recipe.InterchangeableIngredients.GetLength(1); i++)
         {
            var ingredient = p_recipe.InterchangeableIngredients[p_ingredientsColumn, i];
            if (ingredient == null || ingredient.Item == null)
            {
               continue;
            }

            var popupSlot = _ingredientsPopupElement.AddRuntimeElement().GetComponent<IngredientPopupSlotRef>();
            // Ordinary items are compared by their total across stacks. For water, the result is
            // replaced by a single-stack UsageValue check.
            var hasIngredient = _playerInventory.GetItemAmount(ingredient.Item) >= ingredient.Count;
            if (ingredient.Item.IsWaterScheme())
            {
               hasIngredient = HasEnoughWater(ingredient.Item, ingredient.Count);
            }
            
            // The displayed amount is the raw sum of stack amounts, including for water.
            popupSlot.SetIngredient(ingredient, hasIngredient, GetPlayerItemAmount(ingredient.Item));

            if (hasIngredient)
            {
               popupSlot.Button.onClick.AddListener(() => SetIngredientToSlot(p_ingredientUiSlot, ingredient));
            }
            
            // The publisher supplies the flag, so the same call serves both show and hide.
            popupSlot.GetComponent<TooltipEventPublisher>().OnMouseOver += flag =>
            {
               ToggleTooltip(flag, ingredient.Item.Data.LocalizedName);
            };
            popupSlot.GetComponent<TooltipEventPublisher>().OnMouseExit += flag =>
            {
               ToggleTooltip(flag, ingredient.Item.Data.LocalizedName);
            };
            
         }
      }

      /// <summary>
      /// Closes the popup, removes the outside-click checker and updates the slot's visuals.
      /// </summary>
      private void SetIngredientToSlot(IngredientSlotRef p_uiSlot, CookingRecipeSO.InterchangeableIngredient p_ingredient)
      {
         _audioManager.Post(_sfxCollection.SelectButtonSFX, _currentCamera.gameObject);
         _ingredientsInSlots[p_uiSlot] = p_ingredient;
         _ingredientsPopupElement.Transform.gameObject.SetActive(false);
         _inputSceneManager.UiInputLayout.MouseLeftClick.OnPerformed -= OutOfBoundsInputChecker;

         p_uiSlot.SetIngredient(p_ingredient);

         ToggleTooltip(false, null);
      }

      /// <summary>
      /// Rechecks every chosen ingredient against the current inventory. A pick that is no longer
      /// affordable is cleared and its slot reset, so the player must choose again. Indexing with
      /// ElementAt instead of foreach avoids enumerating the map while the loop writes to it; only
      /// existing keys are written, so the count stays the same.
      /// </summary>
      private void RefreshIngredientsAvailability()
      {
         for (var i = _ingredientsInSlots.Count - 1; i >= 0; i--)
         {
            var kvp = _ingredientsInSlots.ElementAt(i);
            if (kvp.Value == null)
            {
               continue;
            }
            
            var hasEnough = kvp.Value.Item.IsWaterScheme()
               ? HasEnoughWater(kvp.Value.Item, kvp.Value.Count)
               : _playerInventory.GetItemAmount(kvp.Value.Item) >= kvp.Value.Count;

            if (hasEnough)
            {
               continue;
            }

            kvp.Key.SetEnabled();
            _ingredientsInSlots[kvp.Key] = null;
         }
      }

      private void BlockIngredients()
      {
         foreach (var ingredient in _allIngredientSlots)
         {
            ingredient.Button.interactable = false;
         }
      }
      
      private void UnblockIngredients()
      {
         foreach (var ingredient in _allIngredientSlots)
         {
            ingredient.Button.interactable = true;
         }
      }

      /// <summary>
      /// When hiding, p_name is ignored, which is why callers pass null. When showing, only the
      /// name is displayed; the amount and statistics texts are hidden.
      /// </summary>
      private void ToggleTooltip(bool p_mode, LocalizedString p_name)
      {
         if (p_mode == false)
         {
            _itemInfoTooltip.HideTooltip();
            return;
         }

         _itemInfoTooltip.TooltipReferences.Texts["Name"].text = p_name.GetLocalizedString();
         _itemInfoTooltip.TooltipReferences.Texts["Amount"].gameObject.SetActive(false);
         _itemInfoTooltip.TooltipReferences.Texts["Statistics"].gameObject.SetActive(false);

         _itemInfoTooltip.ShowTooltipAndSnapToMouse();
      }

      /// <summary>
      /// Handles escape in layers, and each layer consumes the press: cancel an active crafting
      /// run, then close the ingredient popup, then close the fuel popup, otherwise leave the stage
      /// and hide the panel.
      /// </summary>
      private void InputEscapeHandler()
      {
         if (IsActive == false)
         {
            return;
         }
         
         if (CraftingProcessEscapeHandler() == false)
         {
            return;
         }
            
         if (_ingredientsPopupElement.Transform.gameObject.activeInHierarchy)
         {
            _inputSceneManager.UiInputLayout.MouseLeftClick.OnPerformed -= OutOfBoundsInputChecker;
            _ingredientsPopupElement.Transform.gameObject.SetActive(false);
            ToggleTooltip(false, null);
            return;
         }
            
         if (_selectFuelPopupElement.Transform.gameObject.activeInHierarchy)
         {
            FuelPopupCancelHandler();
            return;
         }
         
         _stageManager.ExitInteraction();
         ShowHidePanel(false, false);
      }

      /// <summary>
      /// Passing a null camera treats the mouse position as overlay-canvas screen space. A click
      /// outside the popup's rect closes it and unsubscribes this checker.
      /// </summary>
      private void OutOfBoundsInputChecker()
      {
         var localCursor = Vector2.zero;
         RectTransformUtility.ScreenPointToLocalPointInRectangle(_ingredientsPopupElement.Transform, Input.mousePosition, null, out localCursor);
         if(_ingredientsPopupElement.Transform.rect.Contains(localCursor) == false)
         {
            _inputSceneManager.UiInputLayout.MouseLeftClick.OnPerformed -= OutOfBoundsInputChecker;
            _ingredientsPopupElement.Transform.gameObject.SetActive(false);
         }
      }

      /// <summary>
      /// Succeeds only when a single stack is a BufferItem whose UsageValue reaches the
      /// requirement; stacks are not added together. Example: two stacks of 2 against a need of 3
      /// give false.
      /// </summary>
      private bool HasEnoughWater(ItemSchemeSO p_item, int p_requiredValue)
      {
         var stacks = _playerInventory.GetStacks(p_item);
         return stacks.Any(stack =>
         {
            var waterItem = stack.Item as BufferItem;
            return waterItem != null && waterItem.UsageValue >= p_requiredValue;
         });
      }

      /// <summary>
      /// Sums Amount across all of the item's stacks; an empty enumeration gives 0.
      /// </summary>
      private float GetPlayerItemAmount(ItemSchemeSO p_item)
      {
         var stacks = _playerInventory.GetStacks(p_item);
         var amount = 0f;
         foreach (var stack in stacks)
         {
            amount += stack.Amount;
         }

         return amount;
      }
   }
}
