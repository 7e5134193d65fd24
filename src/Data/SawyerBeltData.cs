/*
 * Serializable settings for a sawyer belt: a stage config, belt duration, output transform, a
 * visual effect with a visibility time pair, a notification text, and per-resource-type reference
 * sets for input and output. Input and output lookups share one linear search.
 */
using ElleLia.VF.LargeResources.Data;
using ElleLia.VF.Settlement.Data;
using System;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.VFX;

namespace ElleLia.VF.Production.Data
{
    [Serializable]
    public class SawyerBeltData
    {
        [SerializeField] private WorkStationStageConfigSO _config;
        [SerializeField] private LocalizedString _cannotPushResourceNotification;
        [SerializeField] private SawyerStationModeReferences[] _inputReferences;
        [SerializeField] private SawyerStationModeReferences[] _outputReferences;
        [SerializeField] private float _beltTime = 2f;
        [SerializeField] private Transform _outputTransform;
        [SerializeField] private VisualEffect _vfx;
        [SerializeField] private Vector2 _vfxVisibilityTime;

        public WorkStationStageConfigSO Config => _config;

        public SawyerStationModeReferences[] InputReferences => _inputReferences;

        public SawyerStationModeReferences[] OutputReferences => _outputReferences;

        /// <summary>
        /// The localized text is resolved again on every read, so the current locale applies.
        /// </summary>
        public string CannotPushResourceNotificationText => _cannotPushResourceNotification.GetLocalizedString();

        public float BeltTime => _beltTime;

        public Transform OutputTransform => _outputTransform;

        public VisualEffect Vfx => _vfx;

        public Vector2 VfxVisibilityTime => _vfxVisibilityTime;

        public SawyerStationModeReferences GetInputReference(LargeResourceTypeSO p_largeResourceType)
        {
            return GetReference(_inputReferences, p_largeResourceType);
        }

        public SawyerStationModeReferences GetOutputReference(LargeResourceTypeSO p_largeResourceType)
        {
            return GetReference(_outputReferences, p_largeResourceType);
        }

        /// <summary>
        /// Returns the first entry whose ResourceType equals the given type, so any later duplicate
        /// is never reached. No match returns null, which callers must handle.
        /// </summary>
        private SawyerStationModeReferences GetReference(SawyerStationModeReferences[] p_references, LargeResourceTypeSO p_largeResourceType)
        {
            foreach (var reference in p_references)
            {
                if (reference.ResourceType == p_largeResourceType)
                {
                    return reference;
                }
            }

            return null;
        }
    }
}
