/*
 * Creatable asset describing one sawyer mode: which large resource inputs it accepts, what it
 * outputs, and the Wwise switch and event tied to it. Lookups scan the input array in order and
 * match on resource type, so the first entry with a given type wins.
 */
using AK.Wwise;
using ElleLia.VF.Items.Data;
using ElleLia.VF.LargeResources.Data;
using Sirenix.OdinInspector;
using UnityEngine;
using Event = AK.Wwise.Event;

namespace ElleLia.VF.Production.Data
{
    [CreateAssetMenu(menuName = "Configs/Production/Sawyer/Sawyer Mode Config",
                     fileName = "Sawyer_Mode_Config")]
    public class SawyerStationModeSO : ScriptableObject
    {
        [SerializeField] private SawyerStationInputType[] _inputTypes;
        /// <summary>
        /// Defaults to true on newly created assets.
        /// </summary>
        [SerializeField] private bool                     _outputResourceAsLarge = true;
        [SerializeField] private LargeResourceTypeSO      _outputResourceType;
        [SerializeField] private GameObject               _outputPrefab;
        [SerializeField] private ItemSchemeSO             _outputScheme;
        
        [SerializeField] private Switch _switch;
        [SerializeField] private Event  _event;


        public SawyerStationInputType[] InputTypes        => _inputTypes;
        public bool                     OutputResourceAsLarge => _outputResourceAsLarge;
        public LargeResourceTypeSO      OutputResourceType    => _outputResourceType;
        public GameObject               OutputPrefab          => _outputPrefab;
        public ItemSchemeSO             OutputScheme          => _outputScheme;
        public Switch Switch => this._switch;
        public Event Event => _event;
        
        /// <summary>
        /// True exactly when GetInputType finds an entry, so it shares that method's first-match
        /// scan.
        /// </summary>
        public            bool                 HasInputType(LargeResourceTypeSO p_largeResourceType) =>
            this.GetInputType(p_largeResourceType) != null;
        /// <summary>
        /// Linear scan comparing each entry's LargeResourceType with the argument; returns the
        /// first match, or null when none matches or the array is empty. Example: with inputs [Oak,
        /// Pine], asking for Pine returns the second entry.
        /// </summary>
        public SawyerStationInputType GetInputType(LargeResourceTypeSO p_largeResourceType)
        {
            foreach (SawyerStationInputType stationInputType in _inputTypes)
            {
                if (stationInputType.LargeResourceType == p_largeResourceType)
                    return stationInputType;
            }

            return null;
        }
        
        /// <summary>
        /// Matches by resource type rather than by instance, so a different SawyerStationInputType
        /// object with the same LargeResourceType still returns true.
        /// </summary>
        public bool CheckInputType(SawyerStationInputType p_type)
        {
            foreach (SawyerStationInputType stationInputType in _inputTypes)
            {
                if (stationInputType.LargeResourceType == p_type.LargeResourceType)
                    return true;
            }

            return false;
        }
    }
}
