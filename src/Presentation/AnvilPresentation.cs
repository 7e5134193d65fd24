/*
 * Builds the anvil crafting panel from small presenters, each bound to one UiElement. Categories
 * fills a category header and expands or collapses it. Schemes lists that category's schemes for a
 * chosen ingot and raises OnSchemeChange when one is clicked, leaving the reaction to subscribers.
 * RenderModel, Information and Requirements then show the picked scheme's picture, item details
 * and the single bar it needs. Both clickable presenters play their button sound on the main
 * camera's game object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ElleLia.Core.UI.Data;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.Data;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Presentation
{
    internal class AnvilPresentation
    {
        internal class Categories
        {
            private readonly UiElement _container;

            private AnvilSchemesCategory _category;
            private AnvilCategoryUI _categoryUi;
            private AnvilUISFXCollection _sfxCollection;
            private Camera _currentCamera;

            public Categories(UiElement p_element, AnvilUISFXCollection p_sfxCollection)
            {
                _sfxCollection = p_sfxCollection;
                // The main camera is cached once at construction, and its game object is the
                // emitter for every button sound this presenter plays.
                _currentCamera = Camera.main;
                _container = p_element;
            }

            /// <summary>
            /// Binds this presenter to the AnvilCategoryUI on its container, fills icon and name,
            /// wires the header click and applies the category's InitialState. UpdateSelection and
            /// the click handler read the fields set here, so this must run first.
            /// </summary>
            public void Update(AnvilSchemesCategory p_category)
            {
                _categoryUi = _container.Transform.gameObject.GetComponent<AnvilCategoryUI>();
                _category = p_category;
                _categoryUi.Category = p_category;
                _categoryUi.Icon.sprite = p_category.Icon;
                _categoryUi.CategoryName.text = p_category.Name;
                _categoryUi.Button.onClick.AddListener(() => CategoryClickedHandler(_categoryUi));
                ToggleCategory(_categoryUi, true);
            }

            /// <summary>
            /// Compares by reference: only the presenter bound to the given category is selected,
            /// and every other one is deselected.
            /// </summary>
            public void UpdateSelection(AnvilSchemesCategory p_category)
            {
                if (p_category == _category)
                {
                    _categoryUi.Select();
                }
                else
                {
                    _categoryUi.Deselect();
                }
            }

            private void CategoryClickedHandler(AnvilCategoryUI p_categoryUi)
            {
                _sfxCollection.CategoryToggleButtonSFX?.Post(_currentCamera.gameObject);
                ToggleCategory(p_categoryUi);
            }

            /// <summary>
            /// On initialization the expanded state comes from InitialState; after that each click
            /// flips the content's current activeSelf. The arrow tweens to 0 degrees when expanded
            /// and to ArrowRotation when collapsed, e.g. with ArrowRotation 90 a collapse turns it
            /// to 90 over ArrowRotationDuration.
            /// </summary>
            private void ToggleCategory(AnvilCategoryUI p_categoryUi, bool p_isInitialized = false)
            {
                var t_isActive = p_isInitialized ? p_categoryUi.InitialState : !p_categoryUi.Content.activeSelf;
                p_categoryUi.Content.SetActive(t_isActive);
                p_categoryUi.Arrow.transform.DORotate(new Vector3(0, 0, t_isActive ? 0 : p_categoryUi.ArrowRotation), p_categoryUi.ArrowRotationDuration);
            }
        }

        internal class Schemes
        {
            private readonly Settlement.Logic.IWorkStationsSceneManager _workStationsManager;
            private readonly UiElement _container;

            private AnvilItemSchemeSO[] _schemes;
            private AnvilUISFXCollection _sfxCollection;
            private Camera _currentCamera;

            /// <summary>
            /// Raised with this presenter and the clicked scheme's UI; disabled entries get no
            /// listener, so they never raise it.
            /// </summary>
            public event Action<Schemes, AnvilSchemeUI> OnSchemeChange;

            public Schemes(UiElement p_element,
                Settlement.Logic.IWorkStationsSceneManager p_workStationsManager, AnvilUISFXCollection p_sfxCollection)
            {
                _workStationsManager = p_workStationsManager;
                _sfxCollection = p_sfxCollection;
                _currentCamera = Camera.main;
                _container = p_element;
            }

            /// <summary>
            /// Fetches the category's schemes for the ingot and adds one runtime element per
            /// scheme, unlocked outputs first and locked ones after them, dimmed and not clickable.
            /// For schemes [A locked, B, C] the order shown is B, C, A. A null or empty result adds
            /// nothing. Existing elements are not removed here; Dispose clears them.
            /// </summary>
            public void Update(BarItem p_ingotItem, AnvilSchemesCategory p_category)
            {
                _schemes = p_category.GetSchemesForIngot(p_ingotItem);
                var t_available = new List<AnvilItemSchemeSO>();
                var t_disabled = new List<AnvilItemSchemeSO>();

                if (_schemes != null && _schemes.Length > 0)
                {
                    foreach (var t_scheme in _schemes)
                    {
                        if (AnyOfItemsNotAvailable(t_scheme.Output))
                        {
                            t_disabled.Add(t_scheme);
                        }
                        else
                        {
                            t_available.Add(t_scheme);
                        }
                    }

                    AddSchemesAsRuntimeElements(t_available, p_category);
                    AddSchemesAsRuntimeElements(t_disabled, p_category, true);
                }
            }

            /// <summary>
            /// Returns the first scheme in the category's own order, which can be a locked one
            /// rather than the first shown; null when the array is empty.
            /// </summary>
            public AnvilItemSchemeSO GetFirstElement()
            {
                return _schemes.FirstOrDefault();
            }

            public void Dispose()
            {
                _container.DestroyAllRuntimeElements();
            }

            private void AddSchemesAsRuntimeElements(List<AnvilItemSchemeSO> p_schemes,
                AnvilSchemesCategory p_category, bool p_isDisabled = false)
            {
                foreach (var t_scheme in p_schemes)
                {
                    var t_element = _container.AddRuntimeElement();
                    var t_schemeUi = t_element.GetComponent<AnvilSchemeUI>();
                    var t_itemScheme = t_scheme.Output.ItemReference.ItemScheme;
                    t_schemeUi.Scheme = t_itemScheme;
                    t_schemeUi.Category = p_category;
                    t_schemeUi.AnvilScheme = t_scheme;
                    t_schemeUi.Icon.sprite = t_itemScheme.Data.Icon;

                    if (p_isDisabled)
                    {
                        t_schemeUi.Button.interactable = false;
                        // An alpha of 0.235 leaves the icon at roughly a quarter opacity to mark
                        // it unavailable; continue skips wiring the click listener.
                        t_schemeUi.Icon.color = new Color(1, 1, 1, 0.235f);
                        continue;
                    }

                    t_schemeUi.Button.onClick.AddListener(() => SchemeClickedHandler(t_schemeUi));
                }
            }

            /// <summary>
            /// A scheme counts as unavailable when the work stations manager reports its output
            /// item as locked.
            /// </summary>
            private bool AnyOfItemsNotAvailable(InspectorItem p_item)
            {
                return _workStationsManager.IsItemLocked(p_item.ItemReference.ItemScheme);
            }

            private void SchemeClickedHandler(AnvilSchemeUI p_schemeUi)
            {
                _sfxCollection.SchemeButtonSFX?.Post(_currentCamera.gameObject);
                OnSchemeChange?.Invoke(this, p_schemeUi);
            }
        }

        internal class RenderModel
        {
            private readonly Image _renderImage;

            public RenderModel(UiElement p_element)
            {
                _renderImage = p_element.GetReference<Image>("Render_Image");
            }

            /// <summary>
            /// Shows the anvil scheme's render sprite and hides the image object when the scheme
            /// has none.
            /// </summary>
            public void Update(AnvilSchemeUI p_itemScheme)
            {
                _renderImage.sprite = p_itemScheme.AnvilScheme.RenderImage;
                _renderImage.gameObject.SetActive(_renderImage.sprite != null);
            }
        }

        internal class Information
        {
            private readonly UiElement _container;

            private readonly TextMeshProUGUI _nameText;
            private readonly TextMeshProUGUI _descriptionText;
            private readonly TextMeshProUGUI _weightText;
            private readonly TextMeshProUGUI _valueText;

            private readonly Image _icon;

            public Information(UiElement p_element)
            {
                _container = p_element;

                _nameText = _container.GetReference<TextMeshProUGUI>("Header");
                _descriptionText = _container.GetReference<TextMeshProUGUI>("Description");
                _weightText = _container.GetReference<TextMeshProUGUI>("Weight");
                _valueText = _container.GetReference<TextMeshProUGUI>("Value");
                _icon = _container.GetReference<Image>("Icon");
            }

            /// <summary>
            /// The header carries the amount in brackets only above one, e.g. 3 gives "Name (3)"
            /// while 1 or 0 gives the bare name. Value is formatted with the invariant culture, so
            /// its decimal separator does not follow the player's locale.
            /// </summary>
            public void Update(ItemSchemeSO p_itemScheme, int p_amount)
            {
                if (p_amount > 1)
                {
                    _nameText.text = $"{p_itemScheme.Data.Name} ({p_amount})";
                }
                else
                {
                    _nameText.text = p_itemScheme.Data.Name;
                }

                _descriptionText.text = p_itemScheme.Data.Description;
                _weightText.text = p_itemScheme.Data.Weight.ToString();
                _icon.sprite = p_itemScheme.Data.Icon;
                var t_value = p_itemScheme.GetValue();
                _valueText.text = t_value.ToString(CultureInfo.InvariantCulture);
            }
        }

        internal class Requirements
        {
            private readonly UiElement _container;

            public Requirements(UiElement p_element)
            {
                _container = p_element;
            }

            /// <summary>
            /// Clears earlier entries and shows exactly one requirement row, the bar itself, always
            /// with amount x1. The row is moved to the first sibling position so it sits ahead of
            /// any other children of the container.
            /// </summary>
            public void Update(BarSchemeSO p_barScheme)
            {
                _container.DestroyAllRuntimeElements();
                var t_element = _container.AddRuntimeElement();
                t_element.SetAsFirstSibling();
                var t_requirementUi = t_element.GetComponent<AnvilRequirementUI>();
                t_requirementUi.Icon.sprite = p_barScheme.Data.Icon;
                t_requirementUi.ItemName.text = p_barScheme.Data.Name;
                t_requirementUi.Amount.text = "x1";
            }
        }
    }
}
