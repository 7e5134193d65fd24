using System;
using UnityEngine;

namespace ElleLia.VF.DateTime.Data
{
    /// <summary>A span of game time set in the inspector.</summary>
    [Serializable]
    public struct TimeReference
    {
        [SerializeField] private uint _hours;
        [SerializeField] private uint _minutes;

        public uint TotalMinutes => _hours * 60 + _minutes;
    }
}

namespace ElleLia.VF.DayTime.Logic
{
    // Named by `using DayTime.Logic;` in some stations; they use nothing from it.
}
