/*
 * Serializable stage data for a cooking campfire, adding the fire visual effect and the Wwise
 * looping fire sound event.
 */
using System;
using AK.Wwise;
using ElleLia.VF.Settlement.Data;
using UnityEngine;
using UnityEngine.VFX;

namespace ElleLia.VF.Production.Cooking.Data
{
    [Serializable]
    public sealed class CookingCampfireData : WorkStationStageData
    {
        [SerializeField] private VisualEffect _fireVfx;
        [SerializeField] private AK.Wwise.Event _fireLoop;

        public VisualEffect FireVfx => _fireVfx;
        public AK.Wwise.Event FireLoop => _fireLoop;
    }
}
