using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Save.Logic;

namespace ElleLia.VF.Save.Logic
{
    /// <summary>
    /// A manager whose state is written to a register and read back from it. It is an element of its container
    /// (initialized and disposed with it), as the forge's bar slots rely on.
    /// </summary>
    public interface ISavableObjectManager : IInitializeElement, IDisposeElement
    {
        string SaveRegisterID { get; }
        bool CanSaveObject { get; }

        void Save(ISaveRegisterController p_register);
        void Load(ILoadRegisterController p_register);
    }

    public interface ISaveProjectManager : ILogicManager<IProjectContainer>
    {
        SaveElementsDatabaseSO SaveElementsDatabase { get; }

        event Action OnPostGameplayLoad;
    }

    public class SaveProjectManager : LogicManager<IProjectContainer>, ISaveProjectManager
    {
        public SaveElementsDatabaseSO SaveElementsDatabase { get; }

        public event Action OnPostGameplayLoad;

        public SaveProjectManager(IProjectContainer p_container, SaveElementsDatabaseSO p_saveElementsDatabase) : base(p_container)
        {
            SaveElementsDatabase = p_saveElementsDatabase;
        }

        /// <summary>Saves a manager (and its runtime registers) into a new register; null if it cannot be saved now.</summary>
        public SaveRegister Save(ISavableObjectManager p_manager)
        {
            if (!p_manager.CanSaveObject)
            {
                return null;
            }

            var register = new SaveRegister(p_manager.SaveRegisterID);
            register.RunSave(p_manager.Save);
            return register;
        }

        /// <summary>Loads managers from their registers, then runs the post-loaded callbacks and OnPostGameplayLoad.</summary>
        public void Load(IEnumerable<(ISavableObjectManager Manager, SaveRegister Register)> p_saved)
        {
            var postLoadedCallbacks = new List<Action>();
            foreach (var (manager, register) in p_saved)
            {
                register.RunLoad(manager.Load, postLoadedCallbacks);
            }

            foreach (var callback in postLoadedCallbacks)
            {
                callback();
            }

            OnPostGameplayLoad?.Invoke();
        }

        public void Load(ISavableObjectManager p_manager, SaveRegister p_register) => Load(new[] { (p_manager, p_register) });
    }
}
