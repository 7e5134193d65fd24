/*
 * Holds the workbench panel's chosen schemes as UI rows, up to a fixed maximum that defaults to
 * three. CreateElement adds a row and RemoveElement takes one out; each raises OnSchemesUpdate and
 * keeps the craft button enabled while rows exist. Clicking a row plays a sound and removes it.
 * CreateOrders turns the rows into WorkbenchOrder objects, and GetReservedMaterials totals their
 * material needs. Start turns off row interaction and Stop turns it back on.
 */
namespace ElleLia.VF.Production.Workbench.Presentation
{
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using Core.UI.Data;
    using Settlement.Data;
    using Logic;
    using UnityEngine.UI;

    public class Summary
    {
        /// <summary>
        /// Passed to every new row to look up how much of an item is available, so it must be set
        /// before CreateElement.
        /// </summary>
        public Func<ElleLia.VF.Items.Data.ItemSchemeSO, int> CheckAmountFunc;

        public event Action OnConfirmed;
        public event Action OnCanceled;
        public event Action OnSchemesUpdate;

        private readonly UiElement _uiElement;

        private readonly int _maxSchemesCount;

        private readonly Button _craftButton;
        private List<WorkbenchUiSummaryScheme> _controllers = new List<WorkbenchUiSummaryScheme>();

        /// <summary>
        /// Row count used for the limit and for the craft button; it changes together with
        /// _controllers.
        /// </summary>
        private int _schemesCounter;

        private WorkbenchUISFXCollection _sfxCollection;

        /// <summary>
        /// Captured once at construction; the click sound is posted on its game object.
        /// </summary>
        private Camera _currentCamera;

        public Summary(UiElement p_uiElement, Button p_craftButton, 
            WorkbenchUISFXCollection p_sfxCollection, int p_maxSchemesCount = 3)
        {
            _uiElement = p_uiElement;
            _sfxCollection = p_sfxCollection;
            _currentCamera = Camera.main;
            _maxSchemesCount = p_maxSchemesCount;
            _craftButton = p_craftButton;
        }

        public void Dispose()
        {

        }

        public void Start()
        {
            ToggleElements(false);
        }

        public void Stop()
        {
            ToggleElements(true);
        }

        public WorkbenchOrder[] CreateOrders()
        {
            List<WorkbenchOrder> outputList = new List<WorkbenchOrder>();

            // Rows are read in order, and reading stops at the first row without a scheme.
            foreach (WorkbenchUiSummaryScheme controller in _controllers)
            {
                if (controller.Scheme == null)
                {
                    break;
                }

                WorkbenchOrder order = new WorkbenchOrder()
                {
                    Scheme = controller.Scheme
                };

                outputList.Add(order);
            }
            
            return outputList.ToArray();
        }

        public void RemoveElements()
        {
            _schemesCounter = 0;
            _controllers.Clear();
            _uiElement.DestroyAllRuntimeElements();
            _craftButton.interactable = false;
        }

        public bool CreateElement(WorkStationItemSchemeSO p_scheme)
        {

            // At the limit nothing is added and false is returned, so the caller can tell the
            // scheme was not taken.
            if (_schemesCounter >= _maxSchemesCount)
            {
                return false;
            }

            _schemesCounter++;
            _craftButton.interactable = true;

            RectTransform element = _uiElement.AddRuntimeElement();
            WorkbenchUiSummaryScheme controller = element.GetComponent<WorkbenchUiSummaryScheme>();

            controller.UpdateValues(p_scheme, CheckAmountFunc);
            // The closure captures this row, so a click removes that same row.
            controller.OnClicked += () => ClickedHandler(controller);

            _controllers.Add(controller);

            OnSchemesUpdate?.Invoke();

            return true;
        }

        public void RemoveElement(WorkbenchUiSummaryScheme p_controller)
        {
            _schemesCounter--;

            _controllers.Remove(p_controller);

            _uiElement.DestroyRuntimeElement(p_controller.gameObject.GetComponent<RectTransform>());

            OnSchemesUpdate?.Invoke();
            _craftButton.interactable = _schemesCounter > 0;
        }

        public void RemoveElement(WorkStationItemSchemeSO p_scheme)
        {
            // Removes only the first row showing this scheme; other rows with the same scheme
            // stay.
            foreach (WorkbenchUiSummaryScheme controller in _controllers)
            {
                if (controller.Scheme == p_scheme)
                {
                    RemoveElement(controller);
                    return;
                }
            }
        }

        public Dictionary<string, int> GetReservedMaterials()
        {
            // Keyed by item hex ID and summed over all rows: two rows needing 2 and 3 of the same
            // ore give 5.
            Dictionary<string, int> output = new Dictionary<string, int>();

            foreach (WorkbenchUiSummaryScheme controller in _controllers)
            {
                foreach (var material in controller.Scheme.NeededMaterials)
                {
                    if (output.ContainsKey(material.ItemReference.ItemScheme.HexID))
                    {
                        output[material.ItemReference.ItemScheme.HexID] += material.ItemReference.GetAmount();
                    }
                    else
                    {
                        output.Add(material.ItemReference.ItemScheme.HexID, material.ItemReference.GetAmount());
                    }
                }
            }

            return output;
        }

        private void ToggleElements(bool p_flag)
        {
            // Goes over the UI element's runtime elements rather than _controllers, setting each
            // row's Enabled flag.
            foreach (RectTransform element in _uiElement.RuntimeElements)
            {
                WorkbenchUiSummaryScheme controller = element.GetComponent<WorkbenchUiSummaryScheme>();

                controller.Enabled = p_flag;
            }
        }

        private void ClickedHandler(WorkbenchUiSummaryScheme p_controller)
        {
            _sfxCollection.SlotButtonSFX?.Post(_currentCamera.gameObject);

            RemoveElement(p_controller);
        }
    }
}
