using System;
using ElleLia.Core.Animator.Logic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;

namespace ElleLia.VF.Settlement.Logic
{
    /// <summary>A user of work stations (an AI, or the base of the player's).</summary>
    public class WorkStationUserObjectManager : LogicManager<IObjectContainer>, IWorkStationUserObjectManager
    {
        public IWorkStationStageManager Stage { get; private set; }

        public event Action<IWorkStationStageManager> OnStageChanged;

        public WorkStationUserObjectManager(IObjectContainer p_container) : base(p_container)
        {
        }

        public void SetStage(IWorkStationStageManager p_stage)
        {
            // Setting the same stage again raises no event, so OnStageChanged fires only on a real
            // change.
            if (Stage == p_stage)
            {
                return;
            }

            // Assigned before the event, so handlers reading Stage see the new value.
            Stage = p_stage;
            OnStageChanged?.Invoke(p_stage);
        }
    }

    /// <summary>The player as a user. The host plays the animations of the stage and calls the Raise methods.</summary>
    public class WorkStationUserPlayerManager : WorkStationUserObjectManager, IWorkStationUserPlayerManager
    {
        private IAnimatorObjectManager _stageAnimatorManager;

        /// <summary>The animator the stages play their animations on; the player's own one unless set.</summary>
        public IAnimatorObjectManager StageAnimatorManager
        {
            // Checked on every get, so setting null restores the player's own animator.
            get => _stageAnimatorManager ?? Container.GetElement<IAnimatorObjectManager>();
            set => _stageAnimatorManager = value;
        }

        /// <summary>Divides production times of stages this player uses.</summary>
        public float ProductionSpeedMultiplier { get; set; } = 1f;

        public event Action OnStartAnimationEnded;
        public event Action OnActionEvent;
        public event Action OnVfxAnimationEvent;
        public event Action OnActionAnimationEnded;
        public event Action OnFinishAnimationEnded;
        public event Action<bool> OnCamerasBlended;

        public WorkStationUserPlayerManager(IObjectContainer p_container) : base(p_container)
        {
        }

        /// <summary>
        /// With no subscribers these do nothing.
        /// </summary>
        public void RaiseStartAnimationEnded() => OnStartAnimationEnded?.Invoke();
        public void RaiseActionEvent() => OnActionEvent?.Invoke();
        public void RaiseVfxAnimationEvent() => OnVfxAnimationEvent?.Invoke();
        public void RaiseActionAnimationEnded() => OnActionAnimationEnded?.Invoke();
        public void RaiseFinishAnimationEnded() => OnFinishAnimationEnded?.Invoke();
        public void RaiseCamerasBlended(bool p_fromStation) => OnCamerasBlended?.Invoke(p_fromStation);
    }
}
