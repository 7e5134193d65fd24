/*
 * Work-station config asset for the herbal station that adds two Wwise events, read-only to code,
 * for the start and finish of a potion.
 */
using UnityEngine;
using ElleLia.VF.Settlement.Data;
using AK.Wwise;

namespace ElleLia.VF.Production.Logic
{
    [CreateAssetMenu(fileName = "Herbal_Station_Stage_Config",
           menuName = "Configs/Production/Alchemy/Herbal Station Config")]
    public class HerbalStationStageConfigSO
        : WorkStationStageConfigSO
    {
        [SerializeField]
        private AK.Wwise.Event _startPotionSfx;
        [SerializeField]
        private AK.Wwise.Event _finishPotionSfx;

        /// <summary>
        /// Assigned only through the inspector; both properties are get-only.
        /// </summary>
        public AK.Wwise.Event StartPotionSfx { get => _startPotionSfx; }
        public AK.Wwise.Event FinishPotionSfx { get => _finishPotionSfx; }
    }
}
