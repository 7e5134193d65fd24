/*
 * Holds CookingUiPanel's state: the scene services it uses, the layout elements and widgets it
 * drives, and its current stage, player inventory, selected recipe and processing flags. The
 * constructor receives the shared panel base data and a sound collection, then resolves the input
 * and audio managers from the scene container and takes the main camera. It also links the panel
 * to input by adding a UI-input condition and a close-panel listener.
 */
using System.Collections.Generic;
using ElleLia.Core.Audio.Logic;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.UI.Data;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Production.Cooking.Data;
using ElleLia.VF.Production.Cooking.Logic;
using ElleLia.VF.UI.Presentation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Cooking.Presentation
{
   // The other half of CookingUiPanel: its fields and the constructor called by CookingUiPanelSchemeSO.
   public partial class CookingUiPanel
   {
      private const float DISABLED_ALPHA = 0.5f;

      /// <summary>
      /// A white tint at half alpha, so a disabled recipe keeps its colours but shows faded.
      /// </summary>
      private readonly Color _disabledRecipeColor = new Color(1f, 1f, 1f, DISABLED_ALPHA);
      /// <summary>
      /// Keyed by ingredient slot, this holds the ingredient chosen for each slot from the recipe's
      /// interchangeable options.
      /// </summary>
      private readonly Dictionary<IngredientSlotRef, CookingRecipeSO.InterchangeableIngredient> _ingredientsInSlots =
         new Dictionary<IngredientSlotRef, CookingRecipeSO.InterchangeableIngredient>();

      private readonly CookingUiPanelSFXCollection _sfxCollection;
      private readonly IInputSceneManager _inputSceneManager;
      private readonly ISceneAudioManager _audioManager;
      private readonly Camera _currentCamera;

      private UiElement _recipesListElement;
      private UiElement _ingredientsListElement;
      private UiElement _ingredientsPopupElement;
      private UiElement _processSlotsElement;
      private UiElement _selectFuelPopupElement;

      private Image _cookingIcon;
      private TextMeshProUGUI _recipeTitleText;
      private TextMeshProUGUI _recipeDescriptionText;
      private Image _recipeItemIcon;
      private Button _processButton;
      private TextMeshProUGUI _processButtonText;
      private TextMeshProUGUI _cancelButtonText;
      private CanvasGroup _processGroup;
      private CookingFuelButton _fuelButton;
      private Image _craftingProgress;
      private Button _confirmFuelPopupButton;
      private Button _cancelFuelPopupButton;
      private CanvasGroup _confirmButtonPopupGroup;

      private HUDPanelController _hudController;
      private CookingUiProcessSlot[] _allProcessingSlots;
      private IngredientSlotRef[] _allIngredientSlots;
      private TooltipController _itemInfoTooltip;

      private CookingStageManager _stageManager;
      private IInventoryObjectManager _playerInventory;
      private CookingRecipeSO _selectedRecipe;
      private bool _isProcessingManager;
      private bool _isFuelProcessingManager;

      public CookingUiPanel(ref PanelControllerBaseData p_baseData, CookingUiPanelSFXCollection p_sfxCollection) : base(ref p_baseData)
      {
         _sfxCollection = p_sfxCollection;
         _inputSceneManager = SceneContainer.GetElement<IInputSceneManager>();
         _audioManager = SceneContainer.GetElement<ISceneAudioManager>();
         // Read once here, so a main camera that changes later is not picked up.
         _currentCamera = Camera.main;

         // Adds a condition that reports whether this panel is active to the scene's UI-input
         // enabling.
         _inputSceneManager.EnableUiInput += () => IsActive;
         // InputEscapeHandler returns at once while the panel is hidden.
         _inputSceneManager.UiInputLayout.ClosePanel.OnPerformed += InputEscapeHandler;
      }
   }
}
