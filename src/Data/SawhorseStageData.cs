/*
 * Serializable inspector data for one sawhorse stage. It ties a large resource type to an object
 * prefab, an element group, an element prefab and its instances, and a cutting dust effect, all
 * exposed read-only.
 */
using ElleLia.VF.LargeResources.Data;
using System;
using UnityEngine;
using UnityEngine.VFX;

namespace ElleLia.VF.Production.Data
{
    [Serializable]
    public class SawhorseStageData
    {
        [SerializeField] private LargeResourceTypeSO _objectType;
        [SerializeField] private GameObject _objectPrefab;
        [SerializeField] private GameObject _elementsGroup;
        [SerializeField] private GameObject _elementPrefab;
        [SerializeField] private GameObject[] _elements;
        [SerializeField] private VisualEffect _cuttinDustVfx;

        public LargeResourceTypeSO ObjectType => _objectType;
        public GameObject ObjectPrefab => _objectPrefab;
        public GameObject ElementsGroup => _elementsGroup;
        public GameObject ElementPrefab => _elementPrefab;
        public GameObject[] Elements => _elements;
        /// <summary>
        /// The property name and the serialized field name differ. Renaming the field would drop
        /// its saved value in existing assets.
        /// </summary>
        public VisualEffect CuttingDustVfx => _cuttinDustVfx;
    }
}
