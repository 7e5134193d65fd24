/*
 * Holds the editable settings of one work station stage (its name, prompt text, action animation
 * and Wwise sound event), exposed through getters only.
 */
using ElleLia.Core.Animator.Data;
using UnityEngine;

namespace ElleLia.VF.Settlement.Data
{
    /// <summary>What a stage of a work station shows and plays.</summary>
    [CreateAssetMenu(menuName = "Configs/Settlement/Work Station Stage Config", fileName = "Work_Station_Stage_Config")]
    public class WorkStationStageConfigSO : ScriptableObject
    {
        [SerializeField] private string _stageName;
        [SerializeField] private string _interactionText;
        [SerializeField] private AnimationDataSO _animationAction;
        [SerializeField] private AK.Wwise.Event _actionSfx;

        public string StageName => _stageName;
        public string InteractionText => _interactionText;
        public AnimationDataSO AnimationAction => _animationAction;
        /// <summary>
        /// True only when an action animation asset is assigned, so callers can skip playing an
        /// action.
        /// </summary>
        public bool HasActionAnimation => _animationAction != null;
        public AK.Wwise.Event ActionSfx => _actionSfx;
    }
}
