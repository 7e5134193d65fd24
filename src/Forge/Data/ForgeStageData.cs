/*
 * Serializable inspector data for forge stages: a stage holds scene objects and a list of entries,
 * each pairing a bar scheme with a time value.
 */
using ElleLia.VF.Production.Data;
using System;
using UnityEngine;

namespace ElleLia.VF.Production.Forge.Data
{
    [Serializable]
    public class ForgeStageData
    {
        [SerializeField]
        private GameObject[] _objects;

        [SerializeField]
        private ForgeStageDataScheme[] _schemes;

        /// <summary>
        /// These accessors return the serialized arrays themselves, so callers can change their
        /// elements.
        /// </summary>
        public GameObject[] Objects => _objects;
        public ForgeStageDataScheme[] Schemes => _schemes;
    }

    [Serializable]
    public class ForgeStageDataScheme
    {
        [SerializeField]
        private BarSchemeSO _barScheme;
        [SerializeField]
        private float _time;

        public BarSchemeSO BarScheme => _barScheme;
        public float Time => _time;
    }
}
