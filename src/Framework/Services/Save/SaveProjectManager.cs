using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Save.Logic;

namespace ElleLia.VF.Save.Logic
{
    /// <summary>A part of the game whose state the game's save writes to a register and reads back from it.</summary>
    public interface ISavable
    {
        string SaveRegisterID { get; }
        bool CanSaveObject { get; }

        void Save(ISaveRegisterController p_register);
        void Load(ILoadRegisterController p_register);
    }

    /// <summary>
    /// A savable manager. It is an element of its container (initialized and disposed with it), as the forge's bar
    /// slots rely on.
    /// </summary>
    public interface ISavableObjectManager : ISavable, IInitializeElement, IDisposeElement
    {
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
        public SaveRegister Save(ISavable p_manager)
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
        public void Load(IEnumerable<(ISavable Manager, SaveRegister Register)> p_saved)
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

        public void Load(ISavable p_manager, SaveRegister p_register) => Load(new[] { (p_manager, p_register) });

        /// <summary>
        /// The game's save: the register of each part that can be saved now, under the key of the object it belongs to
        /// and its register ID, so that parts sharing a register ID (the forge's slots, the quest nodes) keep their own.
        /// </summary>
        public Dictionary<string, SaveRegister> SaveGame(IEnumerable<(string Key, ISavable Part)> p_parts)
        {
            var save = new Dictionary<string, SaveRegister>();
            foreach (var (key, part) in Keyed(p_parts))
            {
                var register = Save(part);
                if (register != null)
                {
                    save[key] = register;
                }
            }

            return save;
        }

        /// <summary>Loads each part the save holds a register for; the others keep the state of a new game.</summary>
        public void LoadGame(IReadOnlyDictionary<string, SaveRegister> p_save, IEnumerable<(string Key, ISavable Part)> p_parts)
        {
            Load(Keyed(p_parts).Where(x => p_save.ContainsKey(x.Key)).Select(x => (x.Part, p_save[x.Key])).ToArray());
        }

        // Objects of one key (same-named siblings) are told apart by their order.
        private static IEnumerable<(string Key, ISavable Part)> Keyed(IEnumerable<(string Key, ISavable Part)> p_parts)
        {
            var counts = new Dictionary<string, int>();
            foreach (var (key, part) in p_parts)
            {
                string registerKey = $"{key}/{part.SaveRegisterID}";
                counts[registerKey] = counts.TryGetValue(registerKey, out int count) ? count + 1 : 0;
                yield return (counts[registerKey] > 0 ? $"{registerKey}#{counts[registerKey]}" : registerKey, part);
            }
        }
    }
}
