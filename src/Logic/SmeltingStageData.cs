/*
 * Serializable setting that holds the smelting burning-time multiplier, 120 by default, and
 * exposes it read-only.
 */
using System;
using UnityEngine;
namespace ElleLia.VF.Production.Logic
{
    [Serializable]
    public class SmeltingStageData
    {
        [SerializeField] private float _burningTimeMultiplier = 120f;
        public float BurningTimeMultiplier => _burningTimeMultiplier;
    }
}
