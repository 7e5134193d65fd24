/*
 * Builds and manages the column of selectable smelting schemes. CreateElements empties the column,
 * then adds one SmeltingUiScheme row for each scheme whose item the workstations manager reports
 * as not locked, and puts the same rows into both Schemes and OriginSchemes. Hovering over a
 * different row raises OnSchemeChanged, and clicking a row plays a sound and raises
 * OnSchemeSelected. Rows ask ItemsHelper for item amounts. UpdateElements and ToggleElements act
 * on the rows currently in the UI element.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.UI.Data;
using ElleLia.VF.DateTime.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Presentation
{
    internal partial class SmeltingPresentation
    {
        internal class SchemesColumn
        {
            /// <summary>
            /// After CreateElements this holds the same row controllers as OriginSchemes; both
            /// lists are cleared and refilled there.
            /// </summary>
            public List<SmeltingUiScheme> Schemes = new List<SmeltingUiScheme>();
            public List<SmeltingUiScheme> OriginSchemes = new List<SmeltingUiScheme>();

            // Controllers
            private readonly IDateTimeSceneManager _dateTimeSceneManager;

            // Fields
            private readonly UiElement _uiElement;
            private readonly ItemsHelper _itemGetter;
            private SmeltingUiScheme _currentController;
            private SmeltingUISFXCollection _sfxCollection;
            private Camera _currentCamera;

            public event Action<SmeltingUiScheme> OnSchemeChanged;
            public event Action<SmeltingUiScheme> OnSchemeSelected;

            // Constructors
            public SchemesColumn(IDateTimeSceneManager p_timeSceneManager, UiElement p_uiElement, ItemsHelper p_itemGetter, SmeltingUISFXCollection p_sfxCollection, Camera p_camera)
            {
                _dateTimeSceneManager = p_timeSceneManager;
                _uiElement = p_uiElement;
                _itemGetter = p_itemGetter;
                _sfxCollection = p_sfxCollection;
                _currentCamera = p_camera;
            }

            public void Dispose()
            {
            }

            public void CreateElements(IWorkStationsSceneManager p_workStationsSceneManager, WorkStationItemSchemeSO[] p_schemes)
            {
                // Old rows and both lists are cleared first, so repeated calls replace the column
                // instead of appending to it.
                _uiElement.DestroyAllRuntimeElements();

                Schemes.Clear();
                OriginSchemes.Clear();

                foreach (WorkStationItemSchemeSO scheme in p_schemes)
                {
                    SmeltingUiScheme controller;
                    // Locked items get no row and appear in neither list.
                    if (!p_workStationsSceneManager.IsItemLocked(scheme.ItemScheme))
                    {
                        RectTransform element = _uiElement.AddRuntimeElement();
                        controller = element.GetComponent<SmeltingUiScheme>();
                        Schemes.Add(controller);
                        OriginSchemes.Add(controller);
                        controller.OnMouseOver += MouseOverHandler;
                        // The lambda captures this row's controller so the shared handler knows
                        // which row was clicked.
                        controller.OnClicked += () => ClickedHandler(controller);
                        controller.OnGetAmount += GetAmountHandler;
                        // Each row is given the date-time manager before its values are set from
                        // the scheme.
                        controller.DateTimeSceneManager = this._dateTimeSceneManager;
                        controller.UpdateValues(scheme);
                    }
                }
            }

            public void UpdateElements()
            {
                // Refreshes each row from the scheme it already holds.
                foreach (RectTransform element in _uiElement.RuntimeElements)
                {
                    element.GetComponent<SmeltingUiScheme>().UpdateValues();
                }
            }

            public void ToggleElements(bool p_enableFlag)
            {
                foreach (RectTransform element in _uiElement.RuntimeElements)
                {
                    element.GetComponent<SmeltingUiScheme>().Enabled = p_enableFlag;
                }
            }

            private void MouseOverHandler(SmeltingUiScheme p_controller)
            {
                // Moving the pointer within the same row raises nothing; only a change of hovered
                // row is reported.
                if (_currentController == p_controller)
                {
                    return;
                }
                _currentController = p_controller;
                OnSchemeChanged?.Invoke(p_controller);
            }

            private void ClickedHandler(SmeltingUiScheme p_controller)
            {
                _sfxCollection.SchemeButtonSFX?.Post(_currentCamera.gameObject);
                OnSchemeSelected?.Invoke(p_controller);
            }

            private int GetAmountHandler(ItemSchemeSO p_scheme)
            {
                // Passes a row's item-amount query through to ItemsHelper.
                return _itemGetter.GetAmount(p_scheme);
            }
        }
    }
}
