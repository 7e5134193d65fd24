using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Achievements.Logic;
using ElleLia.VF.Save.Logic;
using UnityEngine;

namespace ElleLia.VF.Achievements.Data
{
    /// <summary>An achievement asset: it creates the controller that watches the game for its condition.</summary>
    public abstract class AchievementSchemeSO : ScriptableObject
    {
        public AchievementController CreateController(ISceneContainer p_container)
        {
            return OnCreateController(new AchievementControllerArgs(this, p_container));
        }

        protected abstract AchievementController OnCreateController(AchievementControllerArgs p_args);
    }
}

namespace ElleLia.VF.Achievements.Logic
{
    using Data;

    public class AchievementControllerArgs
    {
        public AchievementSchemeSO Scheme { get; }
        public ISceneContainer Container { get; }

        public AchievementControllerArgs(AchievementSchemeSO p_scheme, ISceneContainer p_container)
        {
            Scheme = p_scheme;
            Container = p_container;
        }
    }

    /// <summary>
    /// Watches the game for one achievement. The host calls Initialize, then AttachEvents (and Load when a save
    /// exists); the controller calls Unlock when the condition is met, which the host reads (IsUnlocked, OnUnlocked).
    /// </summary>
    public abstract class AchievementController : ISavable
    {
        public AchievementSchemeSO Scheme { get; }
        public ISceneContainer Container { get; }
        public bool IsUnlocked { get; private set; }

        public event Action<AchievementController> OnUnlocked;

        protected AchievementController(AchievementControllerArgs p_args)
        {
            Scheme = p_args.Scheme;
            Container = p_args.Container;
        }

        public virtual void Initialize()
        {
        }

        public virtual void Dispose()
        {
        }

        public virtual void AttachEvents()
        {
        }

        public virtual void DetachEvents()
        {
        }

        // Null when the achievement keeps no progress.
        public virtual string GetSaveRegisterID() => null;

        public string SaveRegisterID => GetSaveRegisterID();
        public bool CanSaveObject => GetSaveRegisterID() != null;

        public virtual void Save(ISaveRegisterController p_register)
        {
        }

        public virtual void Load(ILoadRegisterController p_register)
        {
        }

        // Once unlocked, the controller stops listening.
        protected void Unlock()
        {
            if (IsUnlocked)
            {
                return;
            }

            IsUnlocked = true;
            DetachEvents();
            OnUnlocked?.Invoke(this);
        }
    }
}
