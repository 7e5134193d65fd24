/*
 * Serializable scene references for a tool assembly stage: a transform for the pickable plus four
 * parent transforms named for the one-handed, two-handed, bow and arrows kinds used in the stage
 * config.
 */
using System;
using UnityEngine;

namespace ElleLia.VF.Production.Data
{
    [Serializable]
    public class ToolAssemblyStageData
    {
        [SerializeField] private Transform _pickableTransform;
        
        [SerializeField] private Transform _oneHandedGroup;
        [SerializeField] private Transform _twoHandedGroup;
        [SerializeField] private Transform _bowGroup;
        [SerializeField] private Transform _arrowsGroup;

        public Transform PickableTransform => _pickableTransform;
        public Transform OneHandedGroup    => _oneHandedGroup;
        public Transform TwoHandedGroup    => _twoHandedGroup;
        public Transform BowGroup          => _bowGroup;
        public Transform ArrowsGroup       => _arrowsGroup;
    }
}
