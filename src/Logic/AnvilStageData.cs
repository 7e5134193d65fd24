/*
 * Holds the anvil stage's inspector-set settings, which AnvilStageInstaller passes whole to
 * AnvilStageManager. The getters just expose the serialized fields, so any reference left
 * unassigned reaches the manager as null.
 */
using ElleLia.VF.Production.Data;
using ElleLia.VF.Settlement.Data;
using UnityEngine;
using UnityEngine.VFX;

namespace ElleLia.VF.Production.Logic
{
    /// <summary>
    /// It is serializable so that it is edited inline as a field of the installer, not as a
    /// separate asset.
    /// </summary>
    [System.Serializable]
    public class AnvilStageData
    {
        [SerializeField]
        private WorkStationStageConfigSO _config;
        [SerializeField]
        private AnvilSchemesCategory[] _categories;
        [SerializeField]
        private Transform _spawnPoint;
        [SerializeField]
        private Transform _pliersTransform;
        [SerializeField]
        private Transform _hammerTransform;
        [SerializeField]
        private Transform _ingotTransform;
        [SerializeField]
        private VisualEffect _metalHitVfx;

        public WorkStationStageConfigSO Config { get => _config; }
        public AnvilSchemesCategory[] Categories { get => _categories; }
        public Transform SpawnPoint { get => _spawnPoint; }
        public Transform PliersTransform { get => _pliersTransform; }
        public Transform HammerTransform { get => _hammerTransform; }
        public Transform IngotTransform { get => _ingotTransform; }
        public VisualEffect MetalHitVfx { get => _metalHitVfx; }
    }
}
