/*
 * Wraps the base forming step in a pour animation. Each process shows the pouring material, resets
 * its ATime to zero and builds a DOTween sequence with three steps. The sequence tweens ATime to 1
 * over half the pouring time, runs the base OnProcess to start the ingots and exit the stage, and
 * then tweens ATime to its maximum over the full pouring time. When the sequence completes, the
 * pouring object is hidden.
 */
using ElleLia.VF.Settlement.Logic;
using UnityEngine;
using DG.Tweening;
using ElleLia.VF.Settlement.Data;
using ElleLia.Core.Architecture.Data;
namespace ElleLia.VF.Production.Logic
{
    public class SimpleFormingStageManager : FormingStageManager
    {
        private readonly PouringMaterialProperty _pouringMaterialProperty;
        private readonly float _pouringTime;

        public SimpleFormingStageManager(IObjectContainer p_container, WorkStationStageConfigSO p_config
            , WorkStationStageData p_stageData, float p_ingotsShowingTime, IngotFormController[] p_formControllers
            , PouringMaterialProperty p_pouringMaterialProperty, float p_pouringTime)
            : base(p_container, p_config, p_stageData, p_ingotsShowingTime, p_formControllers)
        {
            _pouringMaterialProperty = p_pouringMaterialProperty;
            _pouringTime = p_pouringTime;
        }

        protected override void OnProcess()
        {
            _pouringMaterialProperty.gameObject.SetActive(true);
            // Reset so every pour starts from zero instead of from the end value of the previous
            // run.
            _pouringMaterialProperty.ATime = 0f;
            Sequence sequence = DOTween.Sequence();
            // The base process runs in the middle of the sequence, so the stage exits while the
            // second tween is still playing.
            sequence.Append(GetHalfPouringTween()).AppendCallback(base.OnProcess).Append(GetPouringTween()).OnComplete(CompletePouringProcess);
        }

        private Tween GetPouringTween()
        {
            return DOTween.To(() =>
            {
                return _pouringMaterialProperty.ATime;
            }, (float x) =>
            {
                _pouringMaterialProperty.ATime = x;
            }, PouringMaterialProperty.MAX_ATIME, _pouringTime);
        }

        private Tween GetHalfPouringTween()
        {
            return DOTween.To(() =>
            {
                return _pouringMaterialProperty.ATime;
            }, (float x) =>
            {
                _pouringMaterialProperty.ATime = x;
            }, 1f, _pouringTime / 2f);
        }

        private void CompletePouringProcess()
        {
            _pouringMaterialProperty.gameObject.SetActive(false);
        }
    }
}
