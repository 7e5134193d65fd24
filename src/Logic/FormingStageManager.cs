/*
 * Turns the orders resolved by the pouring stage into ingots. On initialization it disables
 * interaction, finds the station's pouring stage and gives every form controller the scene's
 * pickable manager. Each process pulls the orders from that pouring stage, starts one ingot per
 * ordered unit on the forms in turn, plays the action sound and exits at once. Interaction is
 * switched off again on every exit.
 */
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Extraction.Logic;
namespace ElleLia.VF.Production.Logic
{
    public class FormingStageManager : WorkStationStageManager
    {
        private readonly float _ingotsShowingTime;
        private readonly IngotFormController[] _formControllers;
        private PouringStageManager _pouringManager;

        public FormingStageManager(IObjectContainer p_container, WorkStationStageConfigSO p_config, WorkStationStageData p_stageData, float p_ingotsShowingTime, IngotFormController[] p_formControllers) : base(p_container, p_config, p_stageData)
        {
            _ingotsShowingTime = p_ingotsShowingTime;
            _formControllers = p_formControllers;
        }

        protected override void OnInitialized()
        {
            DisableInteraction();
            // Must be found before OnProcess, which reads the orders from this stage.
            _pouringManager = Station.GetStage<PouringStageManager>();
            IPickableSceneManager pickableManager = Container.Scene.GetElement<IPickableSceneManager>();
            foreach(var formController in _formControllers)
            {
                formController.Initialize(pickableManager);
            }
        }

        protected override void OnProcess()
        {
            // The returned orders are read once per process and drive every ingot spawned below.
            SmelterOrder[] orders = _pouringManager.ResolveTransaction();
            int counter = 0;
            foreach(SmelterOrder order in orders)
            {
                for(int i = 0; i < order.Amount; i++)
                {
                    _formControllers[counter].Run(_ingotsShowingTime, order.Scheme.ItemScheme);
                    // Forms are used round-robin: with 3 forms and two orders of 2 units each, the
                    // units go to forms 0, 1, 2 and 0.
                    counter = ++counter % _formControllers.Length;
                }
            }
            // The sound plays once per process, however many ingots were started.
            _audioManager.Post(Config.ActionSfx, Station.Container.GameObject);
            ExitProcess();
        }

        protected override void OnExitProcess()
        {
            DisableInteraction();
        }
    }
}
