/*
 * Serializable pair of a large resource type and an integer amount, set in the Inspector; the
 * amount has no range attribute here.
 */
using System;
using ElleLia.VF.LargeResources.Data;
using UnityEngine;

namespace ElleLia.VF.Production.Data
{
    [Serializable]
    public class SawyerStationReferenceAmount
    {
        [SerializeField] private LargeResourceTypeSO _resourceType;
        [SerializeField] private int                 _amount;

        public LargeResourceTypeSO ResourceType => _resourceType;
        public int                 Amount       => _amount;
    }
}
