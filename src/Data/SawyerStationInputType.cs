/*
 * Serializable entry describing one accepted input for a sawyer mode: the large resource type, its
 * prefab and how many outputs it yields.
 */
using System;
using ElleLia.VF.LargeResources.Data;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ElleLia.VF.Production.Data
{
    [Serializable]
    public class SawyerStationInputType
    {
        [SerializeField] private LargeResourceTypeSO _largeResourceType;
        [SerializeField] private GameObject          _resourcePrefab;
        /// <summary>
        /// Min(1) keeps the Inspector value at one or more; it does not constrain values assigned
        /// in other ways.
        /// </summary>
        [SerializeField, Min(1)] private int         _outputAmount;

        public LargeResourceTypeSO LargeResourceType => _largeResourceType;
        public GameObject          ResourcePrefab    => _resourcePrefab;
        public int                 OutputAmount      => _outputAmount;
    }
}
