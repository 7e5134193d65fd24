/*
 * Serializable holder for the sawyer shelf's stage config, set in the Inspector and exposed
 * read-only.
 */
using System;
using ElleLia.VF.Settlement.Data;
using UnityEngine;

namespace ElleLia.VF.Production.Data
{
    [Serializable]
    public class SawyerShelfData
    {
        [SerializeField] private WorkStationStageConfigSO _config;

        public WorkStationStageConfigSO Config => _config;
    }
}
