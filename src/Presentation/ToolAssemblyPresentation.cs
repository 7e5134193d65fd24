/*
 * Drives the tool assembly screen through four nested presenters: a category tab strip, a
 * sortable, scrollable list of schemes, a render panel that shows the needed ingredients, and a
 * stat summary for the chosen item. Categories builds one tab per configured category plus a
 * leading tab whose category is built in memory from the schemes of all the others. It reports tab
 * changes through OnCategoryChanged. Schemes rebuilds its rows from one category and reports
 * clicks through OnSchemeChanged. Render.Update and Summary.Update each take a
 * ToolAssemblyUiScheme to show its ingredients and stats. Schemes.Initialize must store a config
 * before any click sound can play, and OnDispose detaches the scroll handler it subscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Audio.Logic;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.UI.Data;
using ElleLia.Core.UI.Layout.Data;
using ElleLia.Core.UI.Primitives.Data;
using ElleLia.Helpers;
using ElleLia.VF.Construction.Data;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Production.Logic;
using ElleLia.VF.Settlement.Logic;
using ElleLia.VF.Settlement.UI.Data;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace ElleLia.VF.Production.Presentation
{
    internal class ToolAssemblyPresentation
    {
        /// <summary>
        /// Tab strip for a stage's categories. Tabs are kept in _categoryTabs in the order they are
        /// spawned: the aggregated tab first, then the configured categories in config order. The
        /// arrow buttons step through that order.
        /// </summary>
        public class Categories
        {
            private readonly UiElement _element;
            private readonly ISceneAudioManager _audioManager;

            /// <summary>
            /// Event called when any category is clicked.
            /// </summary>
            public Action<ToolAssemblyUiCategory> OnCategoryChanged;

            /// <summary>
            /// Tab whose category is assembled at runtime from every configured category's schemes.
            /// Its icon and name are never assigned here, so it shows whatever its prefab holds.
            /// </summary>
            private ToolAssemblyUiCategory _allCategory;
            private Button _backArrowButton;
            private Button _nextArrowButton;
            /// <summary>
            /// Null until the first Update selects a tab. CategoryClickedHandler compares against
            /// it so that clicking the active tab again does nothing.
            /// </summary>
            private ToolAssemblyUiCategory _currentCategory;
            private TextMeshProUGUI _categoryText;
            private TextMeshProUGUI _nameText;
            private ToolAssemblyStageConfigSO _config;
            /// <summary>
            /// Recreated on every Update. GetNextTab and GetPreviousTab rely on its order matching
            /// the on-screen tab order.
            /// </summary>
            private List<ToolAssemblyUiCategory> _categoryTabs;

            private Camera _currentCamera;

            public Categories(UiElement p_uiElement, ISceneAudioManager p_audioManager)
            {
                _element = p_uiElement;
                _audioManager = p_audioManager;

                // Read once at construction. Every category sound is posted on this camera's
                // GameObject.
                _currentCamera = Camera.main;

                // Find general references.
                _backArrowButton = _element.GetReference<Button>("Back_Arrow");
                _nextArrowButton = _element.GetReference<Button>("Next_Arrow");
                _categoryText = _element.GetReference<TextMeshProUGUI>("Category");
                _nameText = _element.GetReference<TextMeshProUGUI>("Name");
            }

            /// <summary>
            /// Updates the schemes UI with new data.
            /// </summary>
            /// <param name="p_config"></param>
            public void Update(ToolAssemblyStageConfigSO p_config)
            {
                // Kept so that CategoryClickedHandler can read CategoryChangedSFX when tabs or
                // arrows are clicked later.
                _config = p_config;
                ToolAssemblyCategorySO[] categories = p_config.Categories;

                _nameText.text = p_config.StageName;

                _categoryTabs = new List<ToolAssemblyUiCategory>();

                // Runs before any tab is spawned, so repeated Update calls rebuild the strip from
                // scratch rather than appending to it.
                _element.DestroyAllRuntimeElements();

                // First go through configured categories and fill all available schemes in the next "All" category.
                ToolAssemblyCategorySO allCategory = new ToolAssemblyCategorySO();
                allCategory.InitializeSchemesArray();

                // Spawned before the loop, so the aggregated tab is index 0 both here and in
                // RuntimeElements. That is the tab selected at the end of Update.
                RectTransform newCategory = _element.AddRuntimeElement();
                _allCategory = newCategory.GetComponent<ToolAssemblyUiCategory>();
                _categoryTabs.Add(_allCategory);

                foreach (ToolAssemblyCategorySO category in categories)
                {
                    newCategory = _element.AddRuntimeElement();
                    ToolAssemblyUiCategory categoryUi = newCategory.GetComponent<ToolAssemblyUiCategory>();
                    categoryUi.Category = category;
                    categoryUi.Icon.sprite = category.Icon;
                    // The selection overlay reuses the category icon, so the highlighted state
                    // shows the same image as the tab.
                    categoryUi.Selection.GetComponent<Image>().sprite = category.Icon;
                    categoryUi.CategoryName.TableReference = category.Name.TableReference;
                    categoryUi.CategoryName.TableEntryReference = category.Name.TableEntryReference;

                    // Category selection handling.
                    categoryUi.Button.onClick.AddListener(delegate { CategoryClickedHandler(categoryUi); });

                    // Add schemes to all category.
                    allCategory.AddSchemes(category.Schemes);

                    _categoryTabs.Add(categoryUi);
                }

                _allCategory.Button.onClick.AddListener(delegate { CategoryClickedHandler(_allCategory); });

                // Add schemes to All category.
                _allCategory.Category = allCategory;

                // Select first category.
                if (_element.RuntimeElements.Count > 0)
                {
                    CategoryClickedHandler(_element.RuntimeElements[0].GetComponent<ToolAssemblyUiCategory>(), false);
                }

                SetupNavigationArrows();
            }

            /// <summary>
            /// Runs on every Update. The buttons persist across updates, so old listeners are
            /// removed first; otherwise one click would move several tabs.
            /// </summary>
            private void SetupNavigationArrows()
            {
                _backArrowButton.onClick.RemoveAllListeners();
                _nextArrowButton.onClick.RemoveAllListeners();

                _backArrowButton.onClick.AddListener(delegate { CategoryClickedHandler(GetPreviousTab()); });
                _nextArrowButton.onClick.AddListener(delegate { CategoryClickedHandler(GetNextTab()); });

                // Moving the next arrow to the last sibling and forcing a horizontal layout pass
                // keeps it at the end of its row after new siblings appear.
                _nextArrowButton.transform.SetAsLastSibling();
                _nextArrowButton.transform.parent.GetComponent<HorizontalLayoutGroup>().SetLayoutHorizontal();
            }

            /// <summary>
            /// Returns early for the active tab, with no sound and no event. Otherwise it deselects
            /// the old tab, plays the sound unless suppressed, selects the new tab, shows its
            /// localized name and raises OnCategoryChanged. Update must have run first so that
            /// _config is set.
            /// </summary>
            private void CategoryClickedHandler(ToolAssemblyUiCategory p_uiCategory, bool p_playClickSound = true)
            {
                if (_currentCategory == p_uiCategory) { return; }

                if (_currentCategory != null)
                {
                    _currentCategory.Deselect();
                }

                if (p_playClickSound)
                {
                    _audioManager.Post(_config.CategoryChangedSFX, _currentCamera.gameObject);
                }

                _currentCategory = p_uiCategory;
                _currentCategory.Select();

                // For the aggregated tab this is the name already on its prefab's localized
                // string, because Update never assigns one.
                _categoryText.text = _currentCategory.CategoryName.GetLocalizedString();

                OnCategoryChanged?.Invoke(_currentCategory);
            }

            /// <summary>
            /// Returns the tab after the current one, wrapping around. The loop stops before the
            /// last index, so a current tab at the end, or one not in the list, yields index 0.
            /// With 3 tabs and the current one at index 2, the result is tab 0.
            /// </summary>
            private ToolAssemblyUiCategory GetNextTab()
            {
                for (int i = 0; i < _categoryTabs.Count - 1; i++)
                {
                    if (_categoryTabs[i] == _currentCategory)
                    {
                        return _categoryTabs[i + 1];
                    }
                }

                return _categoryTabs[0];
            }

            /// <summary>
            /// Mirror of GetNextTab. The loop stops at index 1, so a current tab at index 0, or one
            /// not found, yields the last tab. With 3 tabs and the current one at index 0, the
            /// result is tab 2.
            /// </summary>
            private ToolAssemblyUiCategory GetPreviousTab()
            {
                for (int i = _categoryTabs.Count - 1; i > 0; i--)
                {
                    if (_categoryTabs[i] == _currentCategory)
                    {
                        return _categoryTabs[i - 1];
                    }
                }

                return _categoryTabs[_categoryTabs.Count - 1];
            }
        }

        /// <summary>
        /// Scheme list for one category. _originSchemes keeps the build order used for Default
        /// sorting, while _schemes holds the order currently shown and is reassigned by each sort.
        /// </summary>
        public class Schemes
        {
            private readonly UiElement _element;
            private readonly IInputSceneManager _inputSceneManager;
            private readonly ISceneContainer _container;
            private readonly ISceneAudioManager _audioManager;

            private ToolAssemblyUiScheme _currentScheme;
            private ToolAssemblyUISortingLabelRef[] _sortingButtons;
            private SortingLabel[] _labels;
            private ToolAssemblySortingType _currentSortingType;
            /// <summary>
            /// Set to true on the second click of the same label, which reverses that label's base
            /// order. Name and Type start A to Z, while Weight and Value start largest first.
            /// </summary>
            private bool _ascendingSorting;
            private float _scrollSensitivity;
            private ScrollRect _scrollRect;

            /// <summary>
            /// Scroll wheel input moves the list only while this image is under the mouse pointer.
            /// </summary>
            private Image _scrollRectBackground;

            private List<ToolAssemblyUiScheme> _originSchemes = new List<ToolAssemblyUiScheme>();
            private List<ToolAssemblyUiScheme> _schemes = new List<ToolAssemblyUiScheme>();
            private ToolAssemblyStageConfigSO _config;
            private Camera _currentCamera;
            public ToolAssemblyUiScheme CurrentScheme => _currentScheme;

            /// <summary>
            /// Event called when any scheme is clicked.
            /// </summary>
            public Action<ToolAssemblyUiScheme> OnSchemeChanged;

            public Schemes(UiElement p_uiElement, UiElement p_schemesElement, float p_scrollSensitivity, ISceneContainer p_container, ISceneAudioManager p_audioManager)
            {
                _element = p_uiElement;
                _scrollSensitivity = p_scrollSensitivity;
                _container = p_container;
                _audioManager = p_audioManager;

                _inputSceneManager = _container.GetElement<IInputSceneManager>(true);

                _currentCamera = Camera.main;

                // Find general references.
                _sortingButtons = p_schemesElement.GetAllReferencesOfType<ToolAssemblyUISortingLabelRef>().ToArray();

                _scrollRect = p_schemesElement.GetReference<ScrollRect>("Scroll Rect");

                _scrollRectBackground = p_schemesElement.GetReference<Image>("Background");
            }

            /// <summary>
            /// Updates the schemes UI with new data.
            /// </summary>
            /// <param name="p_category"></param>
            /// <param name="p_sceneManager"></param>
            public void Update(ToolAssemblyCategorySO p_category, IWorkStationsSceneManager p_sceneManager)
            {
                // Both lists are cleared separately. SortByDefaultList therefore gives _schemes
                // its own copy, so the two are never the same instance and each row is added once.
                _element.DestroyAllRuntimeElements();
                _schemes.Clear();
                _originSchemes.Clear();

                foreach (ToolAssemblySchemeSO scheme in p_category.Schemes)
                {
                    // Null entries and items the scene manager reports as locked get no row. Row
                    // positions can therefore differ from indices in p_category.Schemes.
                    if (scheme == null) { continue; }
                    if (p_sceneManager.IsItemLocked(scheme.ItemScheme)) { continue; }

                    RectTransform newScheme = _element.AddRuntimeElement();
                    ToolAssemblyUiScheme schemeUi = newScheme.GetComponent<ToolAssemblyUiScheme>();
                    schemeUi.Scheme = scheme;
                    schemeUi.Icon.sprite = scheme.ItemScheme.Data.Icon;

                    string itemName = scheme.ItemScheme.Data.Name;

                    // With Amount 3, the label reads "Name (3)"; an Amount of 1 or less shows the
                    // bare name. Sorting by name uses Data.Name, not this suffixed label.
                    if (scheme.Amount > 1)
                    {
                        itemName += $" ({scheme.Amount})";
                    }

                    schemeUi.Name.text = itemName;
                    schemeUi.Type.text = scheme.ItemScheme.Data.Category.LocalizedName;
                    schemeUi.Weight.text = $"{scheme.ItemScheme.Data.Weight}";

                    float itemValue = scheme.ItemScheme.GetValue();
                    schemeUi.Value.text = $"{itemValue}";

                    // Scheme selection handling.
                    schemeUi.Button.onClick.AddListener(delegate { SchemeClickedHandler(schemeUi); });

                    _schemes.Add(schemeUi);
                    _originSchemes.Add(schemeUi);
                }

                // Removing and then re-adding the same handler keeps exactly one subscription,
                // however many times Update runs.
                _inputSceneManager.UiInputLayout.MouseScroll.OnPerformed -= ScrollHandler;
                _inputSceneManager.UiInputLayout.MouseScroll.OnPerformed += ScrollHandler;

                // Labels are rebuilt on every Update, which also hides every arrow before
                // SetSorting shows one.
                InitializeSortingLabels();

                // p_force makes SetSorting take the full reset path even if Default is already
                // current, and no sound plays while the list is being built.
                SetSorting(ToolAssemblySortingType.Default, p_force: true, p_initialSorting: true, p_playSFX: false);
            }

            public void Initialize(ToolAssemblyStageConfigSO p_config)
            {
                _config = p_config;
            }

            /// <summary>
            /// Setting _ascendingSorting to false also keeps the cancel check at the top of
            /// SetSorting from firing on the next call.
            /// </summary>
            public void SetInitialSorting()
            {
                // Initial sorting should be another default to not mess up overlapping items order.
                _currentSortingType = ToolAssemblySortingType.Name;
                _ascendingSorting = false;
            }

            /// <summary>
            /// Must run on teardown, or the input layout keeps invoking ScrollHandler on this
            /// instance.
            /// </summary>
            public void OnDispose()
            {
                _inputSceneManager.UiInputLayout.MouseScroll.OnPerformed -= ScrollHandler;
            }

            /// <summary>
            /// Clicking the active row does nothing. Initialize must already have set _config,
            /// because the sound is read from it before the selection changes.
            /// </summary>
            private void SchemeClickedHandler(ToolAssemblyUiScheme p_uiScheme)
            {
                if (_currentScheme == p_uiScheme) { return; }

                _audioManager.Post(_config.SchemePressedSFX, _currentCamera.gameObject);

                _currentScheme = p_uiScheme;

                OnSchemeChanged?.Invoke(_currentScheme);
            }

            /// <summary>
            /// Raycasts all UI under the mouse pointer and scrolls only if the background is among
            /// the hits. The content moves by p_value × sensitivity × -0.1 on y: p_value 120 with
            /// sensitivity 2 shifts it by -24. The normalized position is then clamped to 0 to 1.
            /// </summary>
            private void ScrollHandler(float p_value)
            {
                // Check if it is over UI element.
                List<RaycastResult> results = new List<RaycastResult>(32);

                PointerEventData data = new PointerEventData(EventSystem.current)
                {
                    position = Mouse.current.position.ReadValue()
                };

                EventSystem.current.RaycastAll(data, results);

                for (int i = 0; i < results.Count; i++)
                {
                    if (results[i].gameObject == _scrollRectBackground.gameObject)
                    {
                        _scrollRect.content.anchoredPosition += new Vector2(0, p_value * _scrollSensitivity * -0.1f);
                        _scrollRect.verticalNormalizedPosition = Mathf.Clamp01(_scrollRect.verticalNormalizedPosition);
                        break;
                    }
                }
            }

            /// <summary>
            /// Wraps each sorting button in a SortingLabel whose index matches its button's
            /// position, and wires each button's click to SetSorting for that label's type.
            /// </summary>
            private void InitializeSortingLabels()
            {
                _labels = new SortingLabel[_sortingButtons.Length];

                for (int i = 0; i < _labels.Length; i++)
                {
                    _labels[i] = new SortingLabel()
                    {
                        SortingType = _sortingButtons[i].Sorting,
                        Button = _sortingButtons[i].Button,
                        Arrow = _sortingButtons[i].Arrow
                    };

                    _labels[i].Arrow.gameObject.SetActive(false);

                    // Copied into a local because the for-loop variable i is shared across
                    // iterations. A lambda reading _labels[i] later would see the final value of
                    // i.
                    ToolAssemblySortingType sortingType = _labels[i].SortingType;

                    // The buttons outlive Update calls, so earlier listeners are removed before
                    // new ones are added.
                    _labels[i].Button.onClick.RemoveAllListeners();
                    _labels[i].Button.onClick.AddListener(delegate
                    {
                        SetSorting(sortingType, false, false);
                    });
                }
            }

            /// <summary>
            /// Trace for clicks on Name starting from Default. The first click hides the Default
            /// arrow, shows the Name arrow with y scale 1 and sorts A to Z. The second click takes
            /// the reverse branch: the flag flips to true, the arrow flips and the order becomes Z
            /// to A. The third click hits the cancel check, which switches to Default and restores
            /// the build order.
            /// </summary>
            private void SetSorting(ToolAssemblySortingType p_sortingType, bool p_force = false, bool p_initialSorting = false, bool p_playSFX = true)
            {
                if (p_playSFX)
                {
                    _audioManager.Post(_config.LabelPressedSFX, _currentCamera.gameObject);
                }

                // Press the same filter to cancel the sorting.
                if (_currentSortingType == p_sortingType && _ascendingSorting == true)
                {
                    p_sortingType = ToolAssemblySortingType.Default;
                    _ascendingSorting = false;
                }

                // Reached when the same label is pressed while not yet reversed. p_force skips
                // this branch so that a rebuild always resets the arrows.
                if (_currentSortingType == p_sortingType && !p_force)
                {
                    // Reverse the sorting. Different layout is needed.
                    _ascendingSorting = !_ascendingSorting;
                    ReverseSortingArrow();

                    UpdateSlotsWithCurrentSorting();

                    return;
                }

                // Set base sorting and set arrow point to up :).
                _ascendingSorting = false;

                // Hides the previous label's arrow before switching. This relies on _labels being
                // indexed by enum value.
                _labels[(int)_currentSortingType].Arrow.gameObject.SetActive(false);
                _currentSortingType = p_sortingType;

                // Resets y scale to 1 so an arrow flipped by an earlier reversal points the base
                // way again.
                Vector3 scale = _labels[(int)_currentSortingType].Arrow.transform.localScale;
                _labels[(int)_currentSortingType].Arrow.transform.localScale = new Vector3(scale.x, 1, scale.z);
                _labels[(int)_currentSortingType].Arrow.gameObject.SetActive(true);

                UpdateSlotsWithCurrentSorting();
            }

            /// <summary>
            /// Restores the current arrow's y scale to 1 and leaves x and z as they are.
            /// </summary>
            private void StandardSortingArrow()
            {
                Vector3 scale = _labels[(int)_currentSortingType].Arrow.transform.localScale;
                _labels[(int)_currentSortingType].Arrow.transform.localScale = new Vector3(scale.x, 1, scale.z);
            }

            /// <summary>
            /// Negates y scale, so two calls in a row restore the original direction.
            /// </summary>
            private void ReverseSortingArrow()
            {
                Vector3 scale = _labels[(int)_currentSortingType].Arrow.transform.localScale;
                _labels[(int)_currentSortingType].Arrow.transform.localScale = new Vector3(scale.x, -scale.y, scale.z);
            }

            /// <summary>
            /// Sorts _schemes, then moves each row to the sibling index of its list position.
            /// Sorting [C, A, B] by name gives A at 0, B at 1 and C at 2. Any enum value without a
            /// case throws.
            /// </summary>
            private void UpdateSlotsWithCurrentSorting()
            {
                switch (_currentSortingType)
                {
                    case ToolAssemblySortingType.Name:
                        SortByName();
                        break;
                    case ToolAssemblySortingType.Type:
                        SortByType();
                        break;
                    case ToolAssemblySortingType.Weight:
                        SortByWeight();
                        break;
                    case ToolAssemblySortingType.Value:
                        SortByValue();
                        break;
                    case ToolAssemblySortingType.Default:
                        SortByDefaultList();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                int counter = 0;
                foreach (ToolAssemblyUiScheme scheme in _schemes)
                {
                    scheme.transform.SetSiblingIndex(counter);
                    counter++;
                }
            }

            /// <summary>
            /// The flag true means Z to A. OrderBy is a stable sort, so rows with equal names keep
            /// their previous relative order.
            /// </summary>
            private void SortByName()
            {
                _schemes = _ascendingSorting
                    ? _schemes.OrderByDescending(x => x.Scheme.ItemScheme.Data.Name).ToList()
                    : _schemes.OrderBy(x => x.Scheme.ItemScheme.Data.Name).ToList();
            }

            /// <summary>
            /// Same rule as name sorting, using the category's localized name.
            /// </summary>
            private void SortByType()
            {
                _schemes = _ascendingSorting
                    ? _schemes.OrderByDescending(x => x.Scheme.ItemScheme.Data.Category.LocalizedName).ToList()
                    : _schemes.OrderBy(x => x.Scheme.ItemScheme.Data.Category.LocalizedName).ToList();
            }

            /// <summary>
            /// The base order for weight is heaviest first; the flag true gives lightest first.
            /// </summary>
            private void SortByWeight()
            {
                _schemes = _ascendingSorting
                    ? _schemes.OrderBy(x => x.Scheme.ItemScheme.Data.Weight).ToList()
                    : _schemes.OrderByDescending(x => x.Scheme.ItemScheme.Data.Weight).ToList();
            }

            /// <summary>
            /// GetValue is called again for each row here instead of reusing the value shown in the
            /// label.
            /// </summary>
            private void SortByValue()
            {
                _schemes = _ascendingSorting
                    ? _schemes.OrderBy(x => x.Scheme.ItemScheme.GetValue()).ToList()
                    : _schemes.OrderByDescending(x => x.Scheme.ItemScheme.GetValue()).ToList();
            }

            /// <summary>
            /// Takes a copy so that _schemes and _originSchemes stay separate lists. Update clears
            /// and fills them independently.
            /// </summary>
            private void SortByDefaultList()
            {
                _schemes = _originSchemes.ToList();
            }

            /// <summary>
            /// Pairs a sorting type with its button and the arrow flipped to show direction.
            /// </summary>
            private struct SortingLabel
            {
                public ToolAssemblySortingType SortingType;
                public Button Button;
                public Transform Arrow;
            }
        }

        /// <summary>
        /// Shows the chosen scheme's render image and one slot per needed material, with owned and
        /// needed counts and an optional slot layout from the lookup definition.
        /// </summary>
        public class Render
        {
            private readonly UiElement _element;
            /// <summary>
            /// Used for ingredients.
            /// </summary>
            private readonly ToolAssemblyUiIngredientsReferences _ingredients;
            private readonly Image _renderImage;

            /// <summary>
            /// Invoked in Update with no null check, so it must be assigned first. It returns how
            /// many of the given item are available.
            /// </summary>
            internal IntDelegate<UlongID> OnGetItemAmount;

            public Render(UiElement p_uiElement, ItemsDatabaseSO p_itemsDatabase)
            {
                _element = p_uiElement;
                _renderImage = _element.GetReference<Image>("Render_Image");

                // Looks up the ingredient slots once, among the panel's parent and its
                // descendants, at construction time.
                _ingredients = _element.Transform.parent.gameObject.GetComponentInChildren<ToolAssemblyUiIngredientsReferences>();
            }

            public void Update(ToolAssemblyUiScheme p_uiScheme)
            {
                if (!_element.Transform.gameObject.activeInHierarchy)
                {
                    ToggleActivity(true);
                }

                ToolAssemblySchemeSO slot = p_uiScheme.Scheme;

                _renderImage.sprite = p_uiScheme.Scheme.RenderImage;
                // The image object is hidden when the scheme has no render sprite.
                _renderImage.gameObject.SetActive(_renderImage.sprite != null);

                ItemCategorySO itemCategory = slot.ItemScheme.Data.Category;

                // Disable existing materials.
                foreach (ToolAssemblyUiMaterial ingredient in _ingredients.Ingredients)
                {
                    ingredient.gameObject.SetActive(false);
                }

                // Enable present materials.
                for (int i = 0; i < p_uiScheme.Scheme.NeededMaterials.Length; i++)
                {
                    InspectorItem ingredient = p_uiScheme.Scheme.NeededMaterials[i];
                    ToolAssemblyUiMaterial ingredientObject = _ingredients.Ingredients[i];

                    ItemSchemeSO scheme = ingredient.ItemReference.ItemScheme;
                    ingredientObject.Icon.sprite = scheme.Data.Icon;

                    // The count is requested for a UlongID built from the scheme's ElementID value
                    // with 0u as its second part.
                    int amount = OnGetItemAmount(new UlongID(scheme.ElementID.Value, 0u));
                    int neededAmount = ingredient.ItemReference.GetAmount();

                    ingredientObject.Name.text = ingredient.ItemReference.ItemScheme.Data.LocalizedName.GetLocalizedString();
                    ingredientObject.Amount.text = $"({amount}/{neededAmount})";
                    // Owning 2 of 3 shows "(2/3)" in red with the ready frame hidden; owning 3 or
                    // more shows it in green with the frame fully opaque.
                    ingredientObject.Amount.color = amount >= neededAmount ? Color.green : Color.red;
                    ingredientObject.ReadyFrame.alpha = amount >= neededAmount ? 1 : 0;

                    // When a lookup definition exists, the slot and its connecting line are placed
                    // from its entry at the same index. Only the line's width comes from the
                    // definition; its height stays as it was.
                    if (p_uiScheme.Scheme.LookupDefinition != null)
                    {
                        // Safeguard - validate if settings have been changed after last usage.
                        if (i < p_uiScheme.Scheme.LookupDefinition.Ingredients.Length)
                        {
                            ToolAssemblySchemeLookupIngredient lookupData = p_uiScheme.Scheme.LookupDefinition.Ingredients[i];
                            RectTransform rt = (RectTransform)ingredientObject.transform;

                            ingredientObject.LineRenderer.transform.localPosition = lookupData.LinePosition;
                            ingredientObject.LineRenderer.transform.localRotation = lookupData.LineRotation;
                            ingredientObject.LineRenderer.sizeDelta = new Vector2(lookupData.LineSize.x, ingredientObject.LineRenderer.sizeDelta.y);
                            rt.anchoredPosition = lookupData.SlotPosition;
                        }
                        else
                        {
                            // The slot is still shown below, keeping whatever position it had
                            // before.
                            Debug.LogError("Ingredient index out of bounds. Please validate lookup definition's slots and reload if needed.");
                        }
                    }

                    ingredientObject.gameObject.SetActive(true);
                }
            }

            public void ToggleActivity(bool p_isActive)
            {
                _element.Transform.gameObject.SetActive(p_isActive);
            }
        }

        /// <summary>
        /// Shows the chosen item's icon, name, description, damage, protection, durability and
        /// weight. The damage and protection rows are hidden when their summed modifiers are zero.
        /// </summary>
        public class Summary
        {
            private readonly UiElement _element;
            private readonly Image _icon;
            private readonly TextMeshProUGUI _header;
            private readonly TextMeshProUGUI _description;
            private readonly TextMeshProUGUI _damage;
            private readonly TextMeshProUGUI _protection;
            private readonly TextMeshProUGUI _durability;
            private readonly TextMeshProUGUI _weight;

            /// <summary>
            /// Fixed stat IDs compared by equality with each StatModifiers entry's StatID.
            /// </summary>
            private static readonly UintID _attackStatId = new UintID(196634u);
            private static readonly UintID _defenceStatId = new UintID(196647u);
            private static readonly UintID _powerStatId = new UintID(196648u);

            public Summary(UiElement p_uiElement)
            {
                _element = p_uiElement;
                _icon = _element.GetReference<Image>("Icon");
                _header = _element.GetReference<TextMeshProUGUI>("Header");
                _description = _element.GetReference<TextMeshProUGUI>("Description");
                _damage = _element.GetReference<TextMeshProUGUI>("Damage");
                _protection = _element.GetReference<TextMeshProUGUI>("Protection");
                _durability = _element.GetReference<TextMeshProUGUI>("Durability");
                _weight = _element.GetReference<TextMeshProUGUI>("Weight");
            }

            public void Update(ToolAssemblyUiScheme p_uiScheme)
            {
                if (!_element.Transform.gameObject.activeInHierarchy)
                {
                    ToggleActivity(true);
                }

                _icon.sprite = p_uiScheme.Scheme.ItemScheme.Data.Icon;
                _header.text = p_uiScheme.Scheme.ItemScheme.Data.Name;
                _description.text = p_uiScheme.Scheme.ItemScheme.Data.Description;

                // The result is null when the item scheme is not a ToolSchemeSO. Both helpers then
                // return 0, so damage and protection are hidden and durability shows 0.
                ToolSchemeSO scheme = p_uiScheme.Scheme.ItemScheme as ToolSchemeSO;

                float attackValue = GetStatisticValue(scheme, _attackStatId);
                float defenceValue = GetStatisticValue(scheme, _defenceStatId);

                // An exact comparison with zero, so a negative total still counts as present and
                // shows its row.
                bool hasDamage = attackValue != 0;
                bool hasProtection = defenceValue != 0;

                if (hasDamage)
                {
                    _damage.text = $"{attackValue}";
                }
                // The whole parent row is toggled. While hidden, its text keeps the previous
                // item's value.
                _damage.transform.parent.gameObject.SetActive(hasDamage);

                if (hasProtection)
                {
                    _protection.text = $"{defenceValue}";
                }
                _protection.transform.parent.gameObject.SetActive(hasProtection);

                _durability.text = $"{GetToolDurability(scheme)}";
                _weight.text = $"{p_uiScheme.Scheme.ItemScheme.Data.Weight}";
            }

            public void ToggleActivity(bool p_isActive)
            {
                _element.Transform.gameObject.SetActive(p_isActive);
            }

            /// <summary>
            /// Sums the modifier values of the first entry whose StatID matches, then stops.
            /// Modifiers of 5 and 3 give 8, and later entries with the same ID are ignored. It
            /// returns 0 for a null scheme or when no entry matches.
            /// </summary>
            private float GetStatisticValue(ToolSchemeSO p_toolScheme, UintID p_statisticID)
            {
                if (p_toolScheme == null)
                {
                    return 0;
                }

                float value = 0;
                foreach (var statModifiersReference in p_toolScheme.StatModifiers)
                {
                    if (statModifiersReference.StatID != p_statisticID) { continue; }

                    foreach (var modifier in statModifiersReference.Modifiers)
                    {
                        value += modifier.Value;
                    }

                    break;
                }

                return value;
            }

            /// <summary>
            /// Returns 0 for a null scheme; otherwise it reads MaxDurability from the scheme's data
            /// cast to ToolData.
            /// </summary>
            private float GetToolDurability(ToolSchemeSO p_toolScheme)
            {
                if (p_toolScheme == null)
                {
                    return 0;
                }

                ToolData toolData = p_toolScheme.Data as ToolData;
                return toolData.MaxDurability;
            }
        }
    }
}
