/*
 * Drives a workbench crafting screen. It covers a column of scheme entries with hover, click, tab
 * filtering, header sorting and wheel scrolling, and helpers that fill item details and material
 * requirements from a WorkStationItemSchemeSO. WorkbenchSchemesColumn spawns one WorkbenchUIScheme
 * per scheme in CreateElements. It raises OnSchemeChanged when the hovered entry changes and
 * OnSchemeSelected on a craftable click, and it reorders the entries' siblings after each sort.
 * Both handlers read reserved materials through SummaryPanelController, so that property has to be
 * assigned before the column gets pointer input. Requirements subtracts reserved materials from
 * held amounts, and each WorkbenchRightRequirement cell colours its held/needed count green or
 * red.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Input.Data;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.Statistics.Data;
using ElleLia.Core.UI.Data;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.AudioManagement.Presentation;
using ElleLia.VF.Construction.Data;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Presentation;
using ElleLia.VF.Production.Presentation;
using ElleLia.VF.Save.Data;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.UI.Definition;
using ElleLia.VF.UI.Presentation;

namespace ElleLia.VF.Production.Workbench.Presentation
{
    /// <summary>
    /// Keeps the spawned entries in two orders: _originSchemes holds creation order, and _schemes
    /// holds the current sorted order that drives sibling indices.
    /// </summary>
    public class WorkbenchSchemesColumn
    {
        /// <summary>
        /// Raised only when the hovered entry changes, together with the reserved materials from
        /// SummaryPanelController.
        /// </summary>
        public event Action<WorkbenchUIScheme, Dictionary<string, int>> OnSchemeChanged;
        /// <summary>
        /// Raised only for a click on an entry that CanBeCrafted accepts once reserved materials
        /// are taken into account.
        /// </summary>
        public event Action<WorkbenchUIScheme> OnSchemeSelected;

        /// <summary>
        /// Pairs a sorting type with its header button and arrow. The array of these is indexed by
        /// casting the sorting type to int, so the sorting references must come in enum order.
        /// </summary>
        private struct SortingLabel
        {
            public WorkbenchSortingType SortingType;
            public Button Button;
            public Transform Arrow;

        }

        private readonly UiElement _uiElement;

        private readonly ItemsHelper _itemGetter;

        private readonly UiElement _tabsReferences;

        private readonly IInputSceneManager _inputSceneManager;

        private readonly ISceneContainer _container;

        private WorkbenchUIScheme _currentController;

        private ItemTab[] _tabs;

        private int _currentTabIndex;

        private WorkbenchUISortingLabelRef[] _sortingButtons;

        private TextMeshProUGUI _categoryLabel;

        private Button _previousTabButton;

        private Button _nextTabButton;

        private ScrollRect _scrollRect;

        private Image _scrollRectBackground;

        
        private WorkbenchLeftUISFXCollection _sfxCollection;

        /// <summary>
        /// Captured once in the constructor and used as the object that every sound effect is
        /// posted on.
        /// </summary>
        private Camera _currentCamera;

        public WorkbenchUIScheme CurrentScheme => _currentController;

        private SortingLabel[] _labels;

        private WorkbenchSortingType _currentSortingType;

        /// <summary>
        /// False is the direction used right after switching to a sort type. True is the reversed
        /// direction, reached by clicking the same header again.
        /// </summary>
        private bool _ascendingSorting;

        private List<WorkbenchUIScheme> _schemes = new();

        private List<WorkbenchUIScheme> _originSchemes = new();

        /// <summary>
        /// The hover and click handlers read reserved materials from this, so it must be set before
        /// any entry is hovered or clicked.
        /// </summary>
        public Summary SummaryPanelController { get; internal set; }

        /// <summary>
        /// Multiplied with the scroll value and -0.1 in ScrollHandler.
        /// </summary>
        private float _scrollSensitivity;

        public WorkbenchSchemesColumn(UiElement p_uiElement, ItemsHelper p_itemGetter, UiElement p_sortingReferences,
            UiElement p_tabsReferences, TextMeshProUGUI p_categoryLabel, ISceneContainer p_container,
            
            float p_scrollSensitivity, WorkbenchLeftUISFXCollection p_sfxCollection)
        {
            _uiElement = p_uiElement;

            _itemGetter = p_itemGetter;

            _tabsReferences = p_tabsReferences;
            _categoryLabel = p_categoryLabel;

            _container = p_container;

            _scrollSensitivity = p_scrollSensitivity;

            _sfxCollection = p_sfxCollection;

            _currentCamera = Camera.main;
            
            _inputSceneManager = _container.GetElement<IInputSceneManager>(true);

            _previousTabButton = _tabsReferences.GetReference<Button>("Back Button");
            _nextTabButton = _tabsReferences.GetReference<Button>("Next Button");
            _scrollRect = _uiElement.GetReference<ScrollRect>("Scroll Rect");
            _scrollRectBackground = _uiElement.GetReference<Image>("Background");
            // Sorting references are kept in the order the UiElement returns them, and
            // InitializeSortingLabels preserves that order.
            _sortingButtons = p_sortingReferences.GetAllReferencesOfType<WorkbenchUISortingLabelRef>().ToArray();
        }

        /// <summary>
        /// Detaches the scroll handler and the tab button listeners, and forgets the hovered entry.
        /// </summary>
        public void Dispose()
        {
            _inputSceneManager.UiInputLayout.MouseScroll.OnPerformed -= ScrollHandler;
            
            _previousTabButton.onClick.RemoveAllListeners();
            _nextTabButton.onClick.RemoveAllListeners();

            _currentController = null;
        }

        /// <summary>
        /// Rebuilds the whole column for the given schemes. Entries are created before sorting and
        /// tabs are initialized. Sorting is then reset to Default without sound, and tab 0 is
        /// applied last so every entry's visibility matches it.
        /// </summary>
        public void CreateElements(List<WorkStationItemSchemeSO> p_schemes)
        {
            _uiElement.DestroyAllRuntimeElements();
            _schemes.Clear();
            _originSchemes.Clear();

            foreach (WorkStationItemSchemeSO scheme in p_schemes)
            {
                RectTransform element = _uiElement.AddRuntimeElement();

                WorkbenchUIScheme controller = element.GetComponent<WorkbenchUIScheme>();

                _schemes.Add(controller);
                _originSchemes.Add(controller);

                controller.OnMouseOver += MouseOverHandler;
                // The lambda captures this iteration's controller, so each entry reports itself to
                // SchemeClickedHandler.
                controller.OnClicked += () => SchemeClickedHandler(controller);
                controller.OnGetAmount += GetAmountHandler;

                controller.UpdateValues(scheme);
            }

            InitializeSortingLabels();
            InitializeFilteringTabs();

            // Forced so the Default arrow is shown and the list rebuilt even when Default is
            // already the current type.
            SetSorting(WorkbenchSortingType.Default, true, false);

            _previousTabButton.onClick.AddListener(() =>
            {
                SetTab(GetPreviousTabIndex(), false);
            });

            _nextTabButton.onClick.AddListener(() =>
            {
                SetTab(GetNextTabIndex(), false);
            });


            // Removing the handler before adding it keeps a single subscription when
            // CreateElements runs more than once.
            _inputSceneManager.UiInputLayout.MouseScroll.OnPerformed -= ScrollHandler;
            _inputSceneManager.UiInputLayout.MouseScroll.OnPerformed += ScrollHandler;
            
            // Forced because _currentTabIndex may already be 0, and SetTab would otherwise return
            // early.
            SetTab(0, true, false);
        }

        /// <summary>
        /// Applies the flag to the Enabled property of each spawned entry.
        /// </summary>
        public void ToggleElements(bool p_enableFlag)
        {
            foreach (RectTransform element in _uiElement.RuntimeElements)
            {
                element.GetComponent<WorkbenchUIScheme>().Enabled = p_enableFlag;
            }
        }

        #region SchemesButtonHandlers

        /// <summary>
        /// Repeat hovers over the same entry are ignored, so the event fires only on a change. The
        /// list is resorted after listeners run, so the interactable-first grouping uses the
        /// buttons' state at that point.
        /// </summary>
        private void MouseOverHandler(WorkbenchUIScheme p_controller)
        {
            if (_currentController == p_controller) return;

            _currentController = p_controller;

            OnSchemeChanged?.Invoke(p_controller, SummaryPanelController.GetReservedMaterials());

            UpdateSlotsWithCurrentSorting();
        }

        /// <summary>
        /// Plays the click sound, raises the event and resorts only when CanBeCrafted accepts the
        /// reserved materials; otherwise the click does nothing.
        /// </summary>
        private void SchemeClickedHandler(WorkbenchUIScheme p_controller)
        {
            if (p_controller.CanBeCrafted(SummaryPanelController.GetReservedMaterials()))
            {
                _sfxCollection.SchemeButtonSFX?.Post(_currentCamera.gameObject);
                OnSchemeSelected?.Invoke(p_controller);

                UpdateSlotsWithCurrentSorting();
            }
        }

        /// <summary>
        /// Lets each entry ask ItemsHelper how many of an item are available.
        /// </summary>
        private int GetAmountHandler(ItemSchemeSO p_scheme)
        {
            return _itemGetter.GetAmount(p_scheme);
        }

        #endregion

        /// <summary>
        /// Scrolls only when the scroll area's background image is among all UI hits under the
        /// mouse. Example: a value of 120 with sensitivity 10 moves the content by 120 * 10 * -0.1
        /// = -120 on y. The normalized position is then clamped to 0..1.
        /// </summary>
        private void ScrollHandler(float p_value)
        {
            List<RaycastResult> hitList = new List<RaycastResult>(32);
            PointerEventData eventData = new PointerEventData(EventSystem.current) { position = Mouse.current.position.ReadValue() };
            EventSystem.current.RaycastAll(eventData, hitList);

            for (int i = 0; i < hitList.Count; i++)
            {
                if (hitList[i].gameObject != _scrollRectBackground.gameObject) continue;

                _scrollRect.content.anchoredPosition += new Vector2(0, p_value * _scrollSensitivity * -0.1f);
                _scrollRect.verticalNormalizedPosition = Mathf.Clamp01(_scrollRect.verticalNormalizedPosition);
                break;
            }
        }

        #region Filters

        protected void InitializeFilteringTabs()
        {
            // Tabs are taken in hierarchy order, and that order becomes the index each tab is
            // given.
            _tabs = _tabsReferences.Transform.GetComponentsInChildren<ItemTab>();

            for (short i = 0; i < _tabs.Length; i++)
            {
                _tabs[i].Initialize(i);
                _tabs[i].OnClick += SetTab;
            }
        }

        /// <summary>
        /// Walks forward from the current tab to the next one that is active and interactable. If
        /// none follows, it wraps to the first such tab. Example: with four tabs and current index
        /// 3, the loop does not run and the first usable tab is returned. First throws if no tab
        /// qualifies.
        /// </summary>
        private short GetNextTabIndex()
        {
            for (int i = _currentTabIndex; i < _tabs.Length - 1; i++)
            {
                if (_tabs[i + 1].gameObject.activeSelf &&
                    _tabs[i + 1].gameObject.GetComponent<Button>().interactable) return (short)(i + 1);
            }

            return (short)Array.IndexOf(_tabs, _tabs.First(x => x.gameObject.activeSelf &&
                    x.gameObject.GetComponent<Button>().interactable));
        }

        /// <summary>
        /// Mirrors GetNextTabIndex: it walks backward and wraps to the last usable tab, and Last
        /// throws if none qualifies.
        /// </summary>
        private int GetPreviousTabIndex()
        {
            for (int i = _currentTabIndex; i > 0; i--)
            {
                if (_tabs[i - 1].gameObject.activeSelf &&
                   _tabs[i - 1].gameObject.GetComponent<Button>().interactable) return i - 1;
            }

            return Array.IndexOf(_tabs, _tabs.Last(x => x.gameObject.activeSelf &&
                     x.gameObject.GetComponent<Button>().interactable));
        }

        /// <summary>
        /// p_forceSet bypasses the same-index check. The old tab's selection marker is cleared
        /// before the index changes. Each entry's visibility is then updated against the new tab,
        /// and OnSetTab runs last. _tabs must already be filled by InitializeFilteringTabs.
        /// </summary>
        public void SetTab(int p_tabIndex, bool p_forceSet, bool p_playSFX = true)
        {
            if (!p_forceSet && p_tabIndex == _currentTabIndex) return;
            if(p_playSFX) _sfxCollection.TabChangeButtonSFX?.Post(_currentCamera.gameObject);

            _tabs[_currentTabIndex].Selection.SetActive(false);
            _currentTabIndex = p_tabIndex;
            _tabs[_currentTabIndex].Selection.SetActive(true);
            EventSystem.current.SetSelectedGameObject(_tabs[_currentTabIndex].gameObject);

            foreach (WorkbenchUIScheme scheme in _schemes)
            {
                scheme.UpdateVisibility(_tabs[_currentTabIndex]);
            }

            OnSetTab(_tabs[_currentTabIndex]);
        }

        /// <summary>
        /// Writes the tab's localized name into the category label, if a label was given to the
        /// constructor.
        /// </summary>
        protected virtual void OnSetTab(ItemTab p_currentTab)
        {
            if (_categoryLabel != null)
            {
                _categoryLabel.text = p_currentTab.LocalizeStringEvent.StringReference.GetLocalizedString();
            }
        }

        #endregion

        #region Sorting

        /// <summary>
        /// Builds one SortingLabel per sorting reference, with its arrow hidden and a click
        /// listener attached. RemoveAllListeners keeps repeated calls from stacking listeners.
        /// </summary>
        private void InitializeSortingLabels()
        {
            _labels = new SortingLabel[_sortingButtons.Length];

            for (int i = 0; i < _labels.Length; i++)
            {
                _labels[i] = new SortingLabel
                {
                    SortingType = _sortingButtons[i].Sorting,
                    Button = _sortingButtons[i].Button,
                    Arrow = _sortingButtons[i].Arrow,
                };

                _labels[i].Arrow.gameObject.SetActive(false);

                // Copied to a local so each lambda keeps its own sorting type.
                WorkbenchSortingType sortingType = _labels[i].SortingType;

                _labels[i].Button.onClick.RemoveAllListeners();
                _labels[i].Button.onClick.AddListener(() => SetSorting(sortingType));
            }
        }

        /// <summary>
        /// Clicking one header cycles through three states. Starting from Default and clicking
        /// Name, the else branch picks Name with _ascendingSorting false and arrow y scale 1.
        /// Clicking Name again, the second branch sets _ascendingSorting true and flips the arrow.
        /// On a third click, the first check turns the request into Default, so the else branch
        /// switches back to Default. p_force makes the else branch run even for the current type.
        /// </summary>
        private void SetSorting(WorkbenchSortingType p_sortingType, bool p_force = false, bool p_playSFX = true)
        {
            if (p_playSFX) _sfxCollection.SortButtonSFX?.Post(_currentCamera.gameObject);

            if (_currentSortingType == p_sortingType && _ascendingSorting)
            {
                p_sortingType = WorkbenchSortingType.Default;
                _ascendingSorting = false;
            }

            if (_currentSortingType == p_sortingType && !p_force)
            {
                _ascendingSorting = !_ascendingSorting;

                ReverseSortingArrow();
                UpdateSlotsWithCurrentSorting();
            }

            else
            {
                _ascendingSorting = false;
                // Hiding the old arrow before switching keeps only the new type's arrow visible.
                _labels[(int)_currentSortingType].Arrow.gameObject.SetActive(false);
                _currentSortingType = p_sortingType;

                Vector3 scale = _labels[(int)_currentSortingType].Arrow.transform.localScale;
                // Resets the y scale to 1 so a newly chosen sort starts with its arrow unflipped.
                _labels[(int)_currentSortingType].Arrow.transform.localScale = new Vector3(scale.x, 1.0f, scale.z);

                _labels[(int)_currentSortingType].Arrow.gameObject.SetActive(true);
                UpdateSlotsWithCurrentSorting();
            }
        }

        /// <summary>
        /// Flips the arrow by negating its y scale, whatever its current sign.
        /// </summary>
        private void ReverseSortingArrow()
        {
            Vector3 scale = _labels[(int)_currentSortingType].Arrow.transform.localScale;
            _labels[(int)_currentSortingType].Arrow.transform.localScale = new Vector3(scale.x, -scale.y, scale.z);
        }

        /// <summary>
        /// Sorts _schemes by the current type, then sets each entry's sibling index to its list
        /// position so the layout shows that order. An unhandled sorting type throws.
        /// </summary>
        private void UpdateSlotsWithCurrentSorting()
        {
            switch (_currentSortingType)
            {
                case WorkbenchSortingType.Name:
                    SortByName();
                    break;

                case WorkbenchSortingType.Weight:
                    SortByWeight();
                    break;

                case WorkbenchSortingType.Value:
                    SortByValue();
                    break;

                case WorkbenchSortingType.Default:
                    SortByDefaultList();
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            int childIndex = 0;
            foreach (WorkbenchUIScheme element in _schemes)
            {
                element.transform.SetSiblingIndex(childIndex);
                childIndex++;
            }
        }

        /// <summary>
        /// Each sort puts interactable entries first, because true orders before false when
        /// descending, and then orders by the key. LINQ ordering is stable, so ties keep the
        /// current order. With _ascendingSorting false, names run in ascending string order, and
        /// true reverses them.
        /// </summary>
        private void SortByName()
        {
            _schemes = 
                _ascendingSorting 
                    ? _schemes.OrderByDescending(x => x.SchemeButton.interactable).ThenByDescending(x => x.Scheme.ItemScheme.Data.Name).ToList() 
                    : _schemes.OrderByDescending(x => x.SchemeButton.interactable).ThenBy(x => x.Scheme.ItemScheme.Data.Name).ToList();
        }

        /// <summary>
        /// Unlike names, weight runs heaviest first when _ascendingSorting is false and lightest
        /// first when it is true.
        /// </summary>
        private void SortByWeight()
        {
            _schemes = 
                _ascendingSorting 
                    ? _schemes.OrderByDescending(x => x.SchemeButton.interactable).ThenBy(x => x.Scheme.ItemScheme.Data.Weight).ToList() 
                    : _schemes.OrderByDescending(x => x.SchemeButton.interactable).ThenByDescending(x => x.Scheme.ItemScheme.Data.Weight).ToList();
        }

        /// <summary>
        /// Follows the same direction rules as weight, keyed on BaseValue.
        /// </summary>
        private void SortByValue()
        {
            _schemes = 
                _ascendingSorting 
                    ? _schemes.OrderByDescending(x => x.SchemeButton.interactable).ThenBy(x => x.Scheme.ItemScheme.Data.BaseValue).ToList() 
                    : _schemes.OrderByDescending(x => x.SchemeButton.interactable).ThenByDescending(x => x.Scheme.ItemScheme.Data.BaseValue).ToList();
        }

        /// <summary>
        /// Restores creation order from a copy, so later sorts never reorder _originSchemes.
        /// </summary>
        private void SortByDefaultList()
        {
            _schemes = _originSchemes.ToList();
        }

        #endregion
    }

    internal class WorkbenchPresentation
    {
        /// <summary>
        /// Fills a detail view's icon and texts from a production scheme.
        /// </summary>
        internal class Details
        {
            private readonly Image _icon;

            private readonly TextMeshProUGUI _name;
            private readonly TextMeshProUGUI _damage;
            private readonly TextMeshProUGUI _durability;
            private readonly TextMeshProUGUI _weight;

            /// <summary>
            /// The stat whose modifiers GetToolDamage adds up.
            /// </summary>
            private readonly UintID _attackStatId = new UintID(196634);

            public Details(UiElement p_uiElement)
            {
                _icon = p_uiElement.GetReference<Image>("Image");
                _name = p_uiElement.GetReference<TextMeshProUGUI>("Name");
                _weight = p_uiElement.GetReference<TextMeshProUGUI>("Weight");
                _damage = p_uiElement.GetReference<TextMeshProUGUI>("Damage");
                _durability = p_uiElement.GetReference<TextMeshProUGUI>("Durability");
            }

            internal void Update(WorkStationItemSchemeSO p_productionScheme)
            {
                _icon.sprite = p_productionScheme.ItemScheme.Data.Icon;

                // The amount is appended only when it is above 1; for example, an amount of 3
                // gives the name followed by " (3)".
                _name.text = p_productionScheme.ItemScheme.Data.Name + (p_productionScheme.Amount > 1 ? string.Format(" ({0})", p_productionScheme.Amount) : "");
                _weight.text = string.Format("{0}", p_productionScheme.ItemScheme.Data.Weight);

                // Durability is shown only for tools marked durable; anything else shows a dash.
                if (p_productionScheme.ItemScheme is ToolSchemeSO toolScheme && toolScheme.ToolData.IsDurable) _durability.text = string.Format("{0}", toolScheme.ToolData.MaxDurability);
                else _durability.text = "-";

                if (p_productionScheme.ItemScheme is ToolSchemeSO tool)
                {
                    float damage = GetToolDamage(tool.ToolData.StatModifiers);
                    // A total of zero or less shows a dash.
                    _damage.text = damage > 0 ? string.Format("{0}", damage) : "-";
                }
                else
                    _damage.text = "-";
            }

            /// <summary>
            /// Sums all modifier values of the first entry whose StatID equals _attackStatId, and
            /// the break stops at that entry. Example: modifiers 5 and 2.5 give 7.5. Returns 0 when
            /// no entry matches.
            /// </summary>
            internal float GetToolDamage(StatModifiersReference[] p_statModifiers)
            {
                float damageValue = 0;
                foreach (var statModifierReference in p_statModifiers)
                {
                    if (statModifierReference.StatID != _attackStatId) continue;

                    foreach (var modifier in statModifierReference.Modifiers)
                    {
                        damageValue += modifier.Value;
                    }
                    break;
                }

                return damageValue;
            }
        }

        /// <summary>
        /// Lists the materials a scheme needs, each with held and needed counts and a name tooltip.
        /// CheckAmountFunc must be set before Update runs.
        /// </summary>
        internal class Requirements
        {
            private readonly ItemsDatabaseSO _itemsDatabase;

            private readonly UiElement _uiElement;

            private TooltipController _itemInfoTooltip;

            public WorkStationItemSchemeSO CurrentScheme;

            public Func<ItemSchemeSO, int> CheckAmountFunc;

            public Requirements(UiElement p_uiElement, ItemsDatabaseSO p_itemsDatabase, TooltipController p_itemInfoTooltip)
            {
                _uiElement = p_uiElement;
                _itemsDatabase = p_itemsDatabase;
                _itemInfoTooltip = p_itemInfoTooltip;
            }

            /// <summary>
            /// Destroys and rebuilds one requirement cell per needed material, then remembers the
            /// scheme.
            /// </summary>
            internal void Update(WorkStationItemSchemeSO p_productionScheme, Dictionary<string, int> p_alreadyReservedMaterials)
            {
                _uiElement.DestroyAllRuntimeElements();

                foreach (InspectorItem materialItem in p_productionScheme.NeededMaterials)
                {
                    RectTransform element = _uiElement.AddRuntimeElement();
                    WorkbenchRightRequirement cell = element.GetComponent<WorkbenchRightRequirement>();

                    int addAmount = materialItem.ItemReference.GetAmount();

                    // The held amount minus what is already reserved under the item's HexID.
                    // Example: 10 held and 4 reserved gives 6. An item missing from the dictionary
                    // subtracts 0.
                    int currentAmount = CheckAmountFunc.Invoke(materialItem.ItemReference.ItemScheme) - 
                                        (p_alreadyReservedMaterials.ContainsKey(materialItem.ItemReference.ItemScheme.HexID) ? p_alreadyReservedMaterials[materialItem.ItemReference.ItemScheme.HexID] : 0);
                    
                    cell.ChangeData(materialItem.ItemReference.ItemScheme, currentAmount, addAmount);

                    // Both pointer events pass their flag to ToggleTooltip, which shows the
                    // tooltip on true and hides it on false.
                    element.GetComponent<TooltipEventPublisher>().OnMouseOver += (bool flag) => { ToggleTooltip(flag, materialItem.ItemReference.ItemScheme.Data.LocalizedName); };
                    element.GetComponent<TooltipEventPublisher>().OnMouseExit += (bool flag) => { ToggleTooltip(flag, materialItem.ItemReference.ItemScheme.Data.LocalizedName); };
                }

                CurrentScheme = p_productionScheme;
            }

            /// <summary>
            /// Relies on the cells matching NeededMaterials one to one and in the same order, as
            /// built by the last Update for this scheme. Example: 2 per craft with p_amount 5 sets
            /// the needed count to 10.
            /// </summary>
            internal void UpdateAmount(WorkStationItemSchemeSO p_productionScheme, int p_amount)
            {
                int index = 0;
                foreach (RectTransform element in _uiElement.RuntimeElements)
                {
                    WorkbenchRightRequirement cell = element.GetComponent<WorkbenchRightRequirement>();

                    InspectorItem materialItem = p_productionScheme.NeededMaterials[index++];

                    cell.DesireAmount = materialItem.ItemReference.GetAmount() * p_amount;
                }
            }

            /// <summary>
            /// Shows only the item name, hides the amount and statistics lines, and snaps the
            /// tooltip to the mouse.
            /// </summary>
            internal void ToggleTooltip(bool p_mode, UnityEngine.Localization.LocalizedString p_name)
            {
                if (p_mode)
                {
                    _itemInfoTooltip.TooltipReferences.Texts["Name"].text = p_name.GetLocalizedString();
                    _itemInfoTooltip.TooltipReferences.Texts["Amount"].gameObject.SetActive(false);
                    _itemInfoTooltip.TooltipReferences.Texts["Statistics"].gameObject.SetActive(false);
                    _itemInfoTooltip.ShowTooltipAndSnapToMouse();

                    return;
                }

                _itemInfoTooltip.HideTooltip();
            }
        }
    }

    /// <summary>
    /// A single requirement cell showing the held count against the needed count.
    /// </summary>
    public class WorkbenchRightRequirement : MonoBehaviour
    {
        [SerializeField] private Image _iconImage;

        [SerializeField] private TextMeshProUGUI _amountText;

        private int _desireAmount;

        /// <summary>
        /// Setting the value refreshes the text right away; CurrentAmount behaves the same.
        /// </summary>
        internal int DesireAmount
        {
            get
            {
                return _desireAmount;
            }

            set
            {
                _desireAmount = value;

                UpdateAmountText();
            }
        }

        private int _currentAmount;

        internal int CurrentAmount
        {
            get
            {
                return _currentAmount;
            }
            set
            {
                _currentAmount = value;

                UpdateAmountText();
            }
        }

        public UlongID ItemID { get; private set; }

        #region Initialize Methods

        /// <summary>
        /// Sets both counts through the fields rather than the properties, so the text is refreshed
        /// only once.
        /// </summary>
        public void ChangeData(ItemSchemeSO p_itemScheme, int p_currentAmount, int p_desireAmount)
        {
            ItemID = new UlongID(p_itemScheme.ElementID.Value);

            _currentAmount = p_currentAmount;
            _desireAmount = p_desireAmount;
            _iconImage.sprite = p_itemScheme.Data.Icon;

            UpdateAmountText();
        }

        /// <summary>
        /// Formats as (held/needed), for example (6/10) in red. Green needs both counts positive
        /// and held at least as large as needed, so (0/0) stays red.
        /// </summary>
        private void UpdateAmountText()
        {
            _amountText.text = string.Format("({0}/{1})", _currentAmount, _desireAmount);

            if (_currentAmount > 0 && _desireAmount > 0 && _currentAmount >= _desireAmount) _amountText.color = Color.green;
            else _amountText.color = Color.red;
        }

        #endregion
    }
}
