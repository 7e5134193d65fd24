/*
 * Ties a UI button to the index of an item-list tab. Initialize must run before any click is
 * reported, since it stores the index and subscribes the handler; each click then raises OnClick
 * with that index, force set false and play sound true.
 */
using System;
using System.Collections.Generic;
using ElleLia.VF.Items.Data;
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.UI;

namespace ElleLia.VF.Items.Presentation
{
    /// <summary>A filter tab of an item list: all items, or the items of some categories.</summary>
    public class ItemTab : MonoBehaviour
    {
        [SerializeField] private bool _all;
        [SerializeField] private List<ItemCategorySO> _categories = new List<ItemCategorySO>();
        [SerializeField] private GameObject _selection;
        [SerializeField] private Button _button;
        [SerializeField] private LocalizeStringEvent _localizeStringEvent;

        private int _index;

        public bool All => _all;
        public List<ItemCategorySO> Categories => _categories;
        public GameObject Selection => _selection;
        public LocalizeStringEvent LocalizeStringEvent => _localizeStringEvent;

        // (tab index, force set, play sound)
        public event Action<int, bool, bool> OnClick;

        public void Initialize(int p_index)
        {
            _index = p_index;
            // Removing the listener first means a second Initialize, for instance with a new
            // index, leaves one subscription rather than two.
            _button.onClick.RemoveListener(ClickHandler);
            _button.onClick.AddListener(ClickHandler);
        }

        private void ClickHandler()
        {
            OnClick?.Invoke(_index, false, true);
        }
    }
}
