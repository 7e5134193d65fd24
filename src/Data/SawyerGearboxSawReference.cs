/*
 * Pairs one sawyer mode asset with the saw objects that belong to it; both are set in the
 * Inspector and exposed read-only.
 */
using System;
using UnityEngine;

namespace ElleLia.VF.Production.Data
{
    [Serializable]
    public class SawyerGearboxSawReference
    {
        [SerializeField] private SawyerStationModeSO _mode;
        [SerializeField] private GameObject[]        _sawsObjects;
        
        public SawyerStationModeSO  Mode  => _mode;
        public GameObject[] SawObjects => _sawsObjects;
    }
}
