/*
 * Serializable cauldron recipe linking an input item scheme to a product scheme and a prefab, each
 * read through a read-only property.
 */
using System;
using System.Collections;
using ElleLia.VF.Items.Data;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ElleLia.VF.Production.Data
{
    [Serializable]
    public class TannersCauldronRecipe
    {
        [SerializeField] private ItemSchemeSO _resource;
        [SerializeField] private ItemSchemeSO _product;
        
        [SerializeField] private GameObject _prefab;

        public ItemSchemeSO Resource => this._resource;
        public ItemSchemeSO Product => this._product;
        public GameObject   Prefab  => this._prefab;

        private IEnumerable GetItemsDropdown() => null;
    }
}
