/*
 * Serializable scene data for a tanner's cauldron stage, extending the base stage data with a
 * visual effects object, a spawn point and a set of positions for pickables, and an animated
 * leather object.
 */
using System;
using ElleLia.VF.Settlement.Data;
using UnityEngine;

namespace ElleLia.VF.Production.Data
{
    [Serializable]
    public sealed class TannersCauldronStageData : WorkStationStageData
    {
        [SerializeField] private GameObject _visualEffects;
        
        [SerializeField] private Transform   _pickableSpawn;
        [SerializeField] private Transform[] _pickablePositions;

        [SerializeField] private GameObject _leatherAnimObject;

        public GameObject   VisualEffects      => _visualEffects;
        public Transform    PickableSpawn      => _pickableSpawn;
        public Transform[]  PickablePositions  => _pickablePositions;
        public GameObject   LeatherAnimObject  => _leatherAnimObject;
    }
}
