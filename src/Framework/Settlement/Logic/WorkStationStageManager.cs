using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Audio.Logic;
using ElleLia.VF.Interaction.Data;
using ElleLia.VF.Interaction.Logic;
using ElleLia.VF.Settlement.Data;
using UnityEngine;

namespace ElleLia.VF.Settlement.Logic
{
    /// <summary>
    /// Base of every stage of a work station. Flow:
    /// a user interacts (every OnStarting check must pass) → the user's stage becomes this one (OnStageChanged) →
    /// OnStartInteract → OnStartedInteraction → every OnStarted check; if all pass, Process starts at once,
    /// otherwise (a panel is open) the stage waits for the caller to Process.
    /// Process → OnProcess → OnProcessing; OnTick every frame while processing;
    /// ExitProcess → OnExitProcess → OnExited; BreakProcess → OnBreakProcess → OnBroken;
    /// each of both ends the interaction unless _autoExitInteraction is false.
    /// ExitInteraction → OnEndInteract; the user's stage becomes null and the interaction finishes.
    /// </summary>
    public abstract class WorkStationStageManager : LogicManager<IObjectContainer>,
        IWorkStationStageManager, IInitializeElement, ITickElement, IDisposeElement
    {
        // Interaction used by stages that do not pick their own (shown by the generic stage UI).
        private const uint DEFAULT_INTERACTION_DEFINITION_ID = 458768;

        protected readonly IObjectContainer _container;
        protected readonly WorkStationStageData _stageData;
        protected readonly ISceneAudioManager _audioManager;

        protected Interaction.Logic.Interaction _interaction;
        protected IWorkStationUserPlayerManager _currentPlayerUser;
        protected bool _autoExitInteraction = true;

        private Interaction.Logic.Interaction _createdInteraction;
        private IWorkStationObjectManager _station;
        private bool _isInteractionEnabled = true;
        private bool _isExitingInteraction;

        public WorkStationStageConfigSO Config { get; }
        public IWorkStationUserObjectManager User { get; private set; }
        public bool IsProcessing { get; protected set; }
        public WorkStationStageFlags Flags { get; protected set; }
        public IWorkStationObjectManager Station => _station ??= FindStation();

        public virtual string InteractableName => Config != null ? Config.StageName : string.Empty;
        public virtual bool CanBeSelected => _isInteractionEnabled;
        public Transform DetectableTransform => Container.Transform;
        public InteractionDefinitionSO InteractionDefinition { get; protected set; }

        protected IWorkStationUserObjectManager _currentUser => User;

        protected float PlayerProductionSpeedMultiplier =>
            User is WorkStationUserPlayerManager player ? player.ProductionSpeedMultiplier : 1f;

        /// <summary>Checks before a user may start the stage; all of them must pass.</summary>
        public event Func<WorkStationStartingParameters, bool> OnStarting;
        /// <summary>Raised when the interaction started; a handler returns false to keep the stage waiting (e.g. a panel opens).</summary>
        public event Func<IWorkStationStageManager, bool> OnStarted;
        public event Action<IWorkStationStageManager> OnStartedInteraction;
        public event Action<IWorkStationStageManager> OnProcessing;
        public event Action<IWorkStationStageManager> OnExited;
        public event Action<IWorkStationStageManager> OnBroken;
        public event Action OnInteractableUpdate;

        protected WorkStationStageManager(IObjectContainer p_container, WorkStationStageConfigSO p_config, WorkStationStageData p_stageData)
            : base(p_container)
        {
            _container = p_container;
            Config = p_config;
            _stageData = p_stageData;
            _audioManager = Container.Scene.GetElement<ISceneAudioManager>();
            InteractionDefinition = Container.Scene.Project.Databases.GetElement<InteractionsDatabaseSO>()?
                .GetElementByID(DEFAULT_INTERACTION_DEFINITION_ID);
        }

        #region Elements

        public virtual void InitializeElement()
        {
            EnsureStation();
            OnInitialized();
        }

        public void TickElement()
        {
            (this as IWorkStationStageFuelable)?.FuelController?.Tick();

            if (IsProcessing)
            {
                OnTick();
            }
        }

        public void DisposeElement()
        {
            OnDisposed();
        }

        #endregion

        #region Hooks

        protected virtual void OnInitialized()
        {
        }

        protected virtual void OnTick()
        {
        }

        protected virtual void OnDisposed()
        {
        }

        protected virtual void OnStartInteract()
        {
        }

        protected virtual void OnEndInteract()
        {
        }

        protected virtual void OnProcess()
        {
        }

        protected virtual void OnExitProcess()
        {
        }

        protected virtual void OnBreakProcess()
        {
        }

        #endregion

        #region Interactable

        public virtual bool TryCreateInteraction(IInteractionObjectManager p_instigator, RaycastHit p_hitData, out Interaction.Logic.Interaction p_interaction)
        {
            p_interaction = null;
            if (!_isInteractionEnabled || _interaction != null)
            {
                return false;
            }

            var user = p_instigator.Container.GetElement<IWorkStationUserObjectManager>();
            if (user == null || user.Stage != null || !AllAgree(OnStarting, new WorkStationStartingParameters(p_instigator.Container)))
            {
                return false;
            }

            _createdInteraction = CreateInteraction(p_instigator);
            p_interaction = _createdInteraction;
            return true;
        }

        /// <summary>The interaction a user starts with this stage; a stage may bring its own kind.</summary>
        protected virtual Interaction.Logic.Interaction CreateInteraction(IInteractionObjectManager p_instigator)
        {
            return new Interaction.Logic.Interaction(p_instigator, this);
        }

        public void AssignToInteraction()
        {
            var interaction = _createdInteraction;
            _createdInteraction = null;
            if (interaction != null)
            {
                interaction.OnStartInteraction += () => StartInteraction(interaction);
            }
        }

        public void EnableInteraction() => SetInteractionEnabled(true);

        public void DisableInteraction() => SetInteractionEnabled(false);

        public bool IsInteractionEnable() => _isInteractionEnabled;

        #endregion

        #region Stage flow

        public void Process()
        {
            if (IsProcessing)
            {
                return;
            }

            IsProcessing = true;
            OnProcess();

            // A stage may finish inside OnProcess; then it is not processing anymore.
            if (IsProcessing)
            {
                PublishOnProcessing();
            }
        }

        public void ExitProcess()
        {
            if (!IsProcessing)
            {
                return;
            }

            IsProcessing = false;
            OnExitProcess();
            OnExited?.Invoke(this);

            if (_autoExitInteraction)
            {
                ExitInteraction();
            }
        }

        public void BreakProcess()
        {
            if (!IsProcessing)
            {
                return;
            }

            IsProcessing = false;
            OnBreakProcess();
            OnBroken?.Invoke(this);

            if (_autoExitInteraction)
            {
                ExitInteraction();
            }
        }

        public void ExitInteraction()
        {
            if (_interaction == null || _isExitingInteraction)
            {
                return;
            }

            _isExitingInteraction = true;
            OnEndInteract();

            var interaction = _interaction;
            var user = User;
            _interaction = null;
            User = null;
            _currentPlayerUser = null;
            _isExitingInteraction = false;

            user?.SetStage(null);
            interaction.IsDelayed = false;
            interaction.FinishInteraction();
        }

        protected void PublishOnProcessing()
        {
            OnProcessing?.Invoke(this);
        }

        private void StartInteraction(Interaction.Logic.Interaction p_interaction)
        {
            if (_interaction != null)
            {
                return;
            }

            // The interaction stays open until the stage ends it.
            _interaction = p_interaction;
            _interaction.IsDelayed = true;
            User = p_interaction.Instigator.Container.GetElement<IWorkStationUserObjectManager>();
            _currentPlayerUser = User as IWorkStationUserPlayerManager;
            User.SetStage(this);

            OnStartInteract();
            if (_interaction != p_interaction)
            {
                return;
            }

            OnStartedInteraction?.Invoke(this);
            if (AllAgree(OnStarted, this) && _interaction == p_interaction)
            {
                Process();
            }
        }

        // Every handler runs, even after one said no (a handler may open a panel); all must agree.
        private static bool AllAgree<T>(Func<T, bool> p_handlers, T p_argument)
        {
            if (p_handlers == null)
            {
                return true;
            }

            bool agreed = true;
            foreach (Func<T, bool> handler in p_handlers.GetInvocationList())
            {
                agreed &= handler(p_argument);
            }

            return agreed;
        }

        #endregion

        private void SetInteractionEnabled(bool p_isEnabled)
        {
            if (_isInteractionEnabled == p_isEnabled)
            {
                return;
            }

            _isInteractionEnabled = p_isEnabled;
            OnInteractableUpdate?.Invoke();
        }

        /// <summary>The station is on this object or on its parent; a stage without one becomes a station of its own.</summary>
        private IWorkStationObjectManager FindStation()
        {
            var station = Container.GetElement<IWorkStationObjectManager>();
            if (station != null)
            {
                return station;
            }

            Transform parent = Container.Transform.parent;
            ObjectContainerInstaller parentInstaller = parent != null ? parent.GetComponent<ObjectContainerInstaller>() : null;
            return parentInstaller != null ? parentInstaller.Container?.GetElement<IWorkStationObjectManager>() : null;
        }

        private void EnsureStation()
        {
            if (Station != null)
            {
                return;
            }

            var station = new WorkStationObjectManager(Container);
            _station = station;
            station.InitializeElement();
        }
    }
}
