/*
 * One row in the workbench left list. It shows a scheme's icon and name, highlights on hover or
 * selection, and reports clicks through OnSelect and OnDoubleClick, passing the row itself. Locked
 * state is simply whether the lock object is active, so ToggleLock decides whether the row ignores
 * pointer input.
 */
using System;
using ElleLia.VF.Settlement.Data;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Workbench.Presentation {
    public class WorkbenchLeftRow : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public event Action<WorkbenchLeftRow> OnSelect;
        public event Action<WorkbenchLeftRow> OnDoubleClick;
        
        [SerializeField] private Image _selection;
        [SerializeField] private Image _iconImage;
        [SerializeField] private TextMeshProUGUI _nameText;
        [SerializeField] private GameObject _lockObject;

        public WorkStationItemSchemeSO ItemScheme { get; private set; }
        public int Index { get; internal set; }
        
        public bool IsLocked => _lockObject.activeSelf;
        
        private bool _isSelected;
        
        public void ChangeData(WorkStationItemSchemeSO p_itemScheme) {
            this.ItemScheme = p_itemScheme;

            _iconImage.sprite = p_itemScheme.ItemScheme.Data.Icon;
            _nameText.text = p_itemScheme.ItemScheme.Data.Name;
        }
        
        /// <summary>
        /// Sets the highlight directly, overriding any hover state, and it still works while the
        /// row is locked.
        /// </summary>
        public void ToggleSelection(bool p_selectionFlag) {
            this._isSelected = p_selectionFlag;
            _selection.enabled = p_selectionFlag;
        }

        public void ToggleLock(bool p_lockFlag) {
            _lockObject.SetActive(p_lockFlag);
        }
        
        public void OnPointerClick(PointerEventData p_eventData)
        {
            if (IsLocked)
                return;

            // A click count of two or more raises only OnDoubleClick, so the first click of a
            // double click has already raised OnSelect on its own.
            if (p_eventData.clickCount >= 2)
                OnDoubleClick?.Invoke(this);
            else
                OnSelect?.Invoke(this);
        }
        
        public void OnPointerEnter(PointerEventData p_eventData) {
            if (IsLocked)
                return;
            
            _selection.enabled = true;
        }
        
        public void OnPointerExit(PointerEventData p_eventData) {
            if (IsLocked)
                return;
            
            // Hover-out keeps the highlight on a selected row; only ToggleSelection(false) turns
            // it off.
            if (!this._isSelected) {
                _selection.enabled = false;
            }
        }
    }
}
