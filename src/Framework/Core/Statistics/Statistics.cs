/*
 * Holds a serializable statistic modifier: a float value plus a flag marking it as a percentage,
 * both set by the constructor or inspector.
 */
using System;
using UnityEngine;

namespace ElleLia.Core.Statistics.Data
{
    [Serializable]
    public class StatisticModifier
    {
        [SerializeField] private float _value;
        [SerializeField] private bool _isPercent;

        public float Value => _value;
        public bool IsPercent => _isPercent;

        public StatisticModifier(float p_value, bool p_isPercent)
        {
            _value = p_value;
            _isPercent = p_isPercent;
        }
    }
}
