/*
 * Serializable pairing of a kiln stage's config asset with the scene fire effect that the stage
 * manager shows while it is processing.
 */
using System;
using UnityEngine;
using UnityEngine.VFX;

namespace ElleLia.VF.Production.CharcoalKiln.Data
{ 
    [Serializable]
    public class CharcoalKilnStageData
    {
        #region VARIABLES
        
        [SerializeField] private CharcoalKilnStageConfigSO _config;
        [SerializeField] private VisualEffect _fireEffect;

        #endregion VARIABLES

        #region PROPERTIES
        
        public CharcoalKilnStageConfigSO Config => _config;
        public VisualEffect FireEffect => _fireEffect;

        #endregion PROPERTIES
    }
}
