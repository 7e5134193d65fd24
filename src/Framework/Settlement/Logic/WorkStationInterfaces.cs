using System;
using System.Collections.Generic;
using ElleLia.Core.Animator.Logic;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Interaction.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Settlement.Data;

namespace ElleLia.VF.Settlement.Logic
{
    /// <summary>One stage of a work station: the part a user interacts with.</summary>
    public interface IWorkStationStageManager : IInteractableObjectManager, ILogicManager<IObjectContainer>
    {
        WorkStationStageConfigSO Config { get; }
        /// <summary>
        /// The anvil stage refuses to start while this is true.
        /// </summary>
        bool IsProcessing { get; }
    }

    /// <summary>A stage whose work burns fuel.</summary>
    public interface IWorkStationStageFuelable
    {
        WorkStationFuelController FuelController { get; }
        bool AlwaysUseFuel { get; }
    }

    /// <summary>A work station: the object whose stages belong together.</summary>
    public interface IWorkStationObjectManager : ILogicManager<IObjectContainer>
    {
        IEnumerable<IWorkStationStageManager> Stages { get; }

        T GetStage<T>() where T : class;
    }

    public interface IWorkStationsSceneManager : ILogicManager<ISceneContainer>
    {
        /// <summary>A station was set up in the scene (its stages are there).</summary>
        event Action<IWorkStationObjectManager> OnObjectAdded;

        void AddStation(IWorkStationObjectManager p_station);

        T[] GetStages<T>();

        /// <summary>
        /// Two overloads: one takes the scheme, the other takes its ID.
        /// </summary>
        bool IsItemLocked(ItemSchemeSO p_itemScheme);
        bool IsItemLocked(UintID p_itemID);
    }

    /// <summary>Something (player or AI) that uses work stations.</summary>
    public interface IWorkStationUserObjectManager : ILogicManager<IObjectContainer>
    {
        /// <summary>The stage in use, null when none.</summary>
        IWorkStationStageManager Stage { get; }

        /// <summary>Raised with the new stage (null when the user leaves it).</summary>
        event Action<IWorkStationStageManager> OnStageChanged;

        /// <summary>Called by the stage when the user starts (p_stage) or ends (null) an interaction.</summary>
        void SetStage(IWorkStationStageManager p_stage);
    }

    /// <summary>The player as a user: the host plays the stage animations and reports them here.</summary>
    public interface IWorkStationUserPlayerManager : IWorkStationUserObjectManager
    {
        /// <summary>
        /// Which animator the stage animations play on.
        /// </summary>
        IAnimatorObjectManager StageAnimatorManager { get; }

        /// <summary>
        /// The anvil stage ends its process on OnActionAnimationEnded, plays a hit effect on
        /// OnVfxAnimationEvent, and puts its tools away on OnFinishAnimationEnded.
        /// </summary>
        event Action OnStartAnimationEnded;
        event Action OnActionEvent;
        event Action OnVfxAnimationEvent;
        event Action OnActionAnimationEnded;
        event Action OnFinishAnimationEnded;
        /// <summary>Cameras finished blending; true when blending back from the station.</summary>
        event Action<bool> OnCamerasBlended;
    }
}
