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

        public const string SAVE_REGISTER_ID = "achievement";

        // Null when the achievement keeps no progress.
        public virtual string GetSaveRegisterID() => null;

        public string SaveRegisterID => SAVE_REGISTER_ID;
        public bool CanSaveObject => true;

        // The unlock, and the achievement's progress in a register of its own under its GetSaveRegisterID.
        void ISavable.Save(ISaveRegisterController p_register)
        {
            p_register.SetValue(0, IsUnlocked);
            if (GetSaveRegisterID() != null)
            {
                Guid progressRegister = p_register.CreateRuntimeRegister(GetSaveRegisterID());
                p_register.SubscribeRuntimeRegisterSaveCallback(progressRegister, Save);
                p_register.SetValue(1, progressRegister);
            }
        }

        void ISavable.Load(ILoadRegisterController p_register)
        {
            if (p_register.GetValue<bool>(0))
            {
                IsUnlocked = true;
                DetachEvents();
            }

            if (GetSaveRegisterID() != null)
            {
                p_register.SubscribeRuntimeRegisterLoadCallback(p_register.GetValue<Guid>(1), Load);
            }
        }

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
