/*
 * Serializable bundle of scene references for a sawyer gearbox: its stage config, the lever
 * transform and its rotation range, the saw objects grouped by mode, and the sound played on a
 * switch. Fields are set in the Inspector and exposed read-only.
 */
using System;
using AK.Wwise;
using UnityEngine;
using Event = AK.Wwise.Event;

namespace ElleLia.VF.Production.Data
{
    [Serializable]
    public class SawyerGearboxData
    {
        [SerializeField] private SawyerGearboxStageConfigSO  _config;
        [SerializeField] private Transform                   _leversTransform;
        [SerializeField] private Vector2                     _leverRotationRange;
        [SerializeField] private SawyerGearboxSawReference[] _sawsReferences;
        [SerializeField] private Event                       _switchSfx;

        public SawyerGearboxStageConfigSO Config              => _config;
        public Vector2                    LeverRotationRange  => _leverRotationRange;
        public Transform                  LeversTransform     => _leversTransform;
        public SawyerGearboxSawReference[] SawsReferences => _sawsReferences;
        public Event SwitchSfx => _switchSfx;
    }
}
