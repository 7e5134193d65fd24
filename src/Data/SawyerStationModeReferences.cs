/*
 * Serializable link between a large resource type and a scene transform; the Transform property
 * returns the _objectTransform field.
 */
using System;
using ElleLia.VF.LargeResources.Data;
using UnityEngine;

namespace ElleLia.VF.Production.Data
{
    [Serializable]
    public class SawyerStationModeReferences
    {
        [SerializeField] private LargeResourceTypeSO _resourceType;
        [SerializeField] private Transform           _objectTransform;

        public LargeResourceTypeSO ResourceType => _resourceType;
        public Transform           Transform    => _objectTransform;
    }
}
