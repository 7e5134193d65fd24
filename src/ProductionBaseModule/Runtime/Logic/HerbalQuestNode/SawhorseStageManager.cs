using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Interaction.Logic;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Logic
{
    public class SawhorseStageManager : WorkStationStageManager
    {
        public event Action OnSaw;

        
        private readonly SawhorseStageData _data;
        private readonly GameObject _sawGO;

        private SawhorseWorkstationStageInteractable _activationInteractable;

        public SawhorseStageManager(IObjectContainer p_container, WorkStationStageConfigSO p_config, SawhorseStageData p_data, WorkStationStageData p_stageData, GameObject p_sawGO) : base(p_container, p_config, p_stageData)
        {
			_data = p_data;
			_sawGO = p_sawGO;

			CreateActivationInteractable(_data, p_stageData.GoalState);
        }

        private void CreateActivationInteractable(SawhorseStageData p_data, WorkStationStageGoalState p_goalState)
        {
            _activationInteractable = Container.AddElement(new SawhorseWorkstationStageInteractable(p_data, p_goalState, null));
            _activationInteractable.OnFinishAction += DoneInteractionHandler;
            _activationInteractable.OnActivateChange += ActivationChangeHandler;
            _activationInteractable.Activate();
        }

        private void DoneInteractionHandler(Interaction.Logic.Interaction p_interaction)
        {
			_stageData.Goal.IsFinished = true;
			OnSaw?.Invoke();
        }

        private void ActivationChangeHandler()
        {
            if (_activationInteractable.IsActive)
            {
                _sawGO.SetActive(true);
            }
            else
            {
                _sawGO.SetActive(false);
            }
        }
    }
}
