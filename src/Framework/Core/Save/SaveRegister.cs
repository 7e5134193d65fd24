/*
 * Keeps one register's saved values in memory by integer index, plus child registers created at
 * runtime and keyed by a new Guid. RunSave and RunLoad reset the in-order cursor and run the
 * owner's callback on this register. They then run each subscribed child callback on its child
 * register, recursing down the tree. Each run consumes the subscriptions, so owners must subscribe
 * again during every save or load. Post-loaded callbacks from the whole tree go into one list that
 * RunLoad hands down.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.Save.Data;
using UnityEngine;

namespace ElleLia.Core.Save.Logic
{
    /// <summary>An in-memory register: values kept as objects by index, runtime (child) registers by Guid.</summary>
    public class SaveRegister : ISaveRegisterController, ILoadRegisterController
    {
        /// <summary>
        /// Values are boxed; reading casts back to the requested type, so reading with a type other
        /// than the stored one throws InvalidCastException.
        /// </summary>
        private readonly Dictionary<int, object> _values = new();
        /// <summary>
        /// Children persist across runs until RemoveAllRuntimeElements; a run reaches a child only
        /// through a subscribed callback.
        /// </summary>
        private readonly Dictionary<Guid, SaveRegister> _runtimeRegisters = new();
        private readonly List<(Guid Guid, Action<ISaveRegisterController> Callback)> _saveCallbacks = new();
        private readonly List<(Guid Guid, Action<ILoadRegisterController> Callback)> _loadCallbacks = new();
        private List<Action> _postLoadedCallbacks;
        /// <summary>
        /// Starts at -1 so the first in-order write after a reset lands at index 0.
        /// </summary>
        private int _lastWrittenIndex = -1;
        /// <summary>
        /// Starts at -1 so the first in-order read after a reset reads index 0.
        /// </summary>
        private int _lastReadIndex = -1;

        public string RegisterID { get; }

        public SaveRegister(string p_registerID)
        {
            RegisterID = p_registerID;
        }

        #region SAVE

        /// <summary>
        /// The cast is unchecked by default, so a uint above int.MaxValue becomes a negative index.
        /// </summary>
        public void SetValue<T>(uint p_index, T p_value, bool p_isOptional = false) => SetValue((int)p_index, p_value, p_isOptional);

        public void SetValue<T>(int p_index, T p_value, bool p_isOptional = false)
        {
            _values[p_index] = p_value;
            // Overwrites any value already at the index and moves the in-order cursor there; for
            // example, SetValue(5, a) then SetValue(b) stores b at 6.
            _lastWrittenIndex = p_index;
        }

        public void SetValue<T>(T p_value) => SetValue(_lastWrittenIndex + 1, p_value);

        public Guid CreateRuntimeRegister(RegisterDefinitionSO p_definition) => CreateRuntimeRegister(p_definition.ID);

        public Guid CreateRuntimeRegister(string p_registerID)
        {
            // Each call makes a distinct Guid, so two children with the same register ID never
            // collide; callbacks and saved data refer to the child by this Guid.
            var guid = Guid.NewGuid();
            _runtimeRegisters[guid] = new SaveRegister(p_registerID);
            return guid;
        }

        public void SubscribeRuntimeRegisterSaveCallback(Guid p_registerGuid, Action<ISaveRegisterController> p_callback)
        {
            _saveCallbacks.Add((p_registerGuid, p_callback));
        }

        public void RemoveAllRuntimeElements()
        {
            _runtimeRegisters.Clear();
            _saveCallbacks.Clear();
        }

        /// <summary>Runs the owner's save, then the save callbacks of its runtime registers (recursively).</summary>
        internal void RunSave(Action<ISaveRegisterController> p_save)
        {
            // Reset before the owner writes, so its in-order SetValue calls start at 0 on every
            // save.
            _lastWrittenIndex = -1;
            p_save(this);

            // The list is copied and then cleared, so each subscription fires once per save and
            // the loop runs over a fixed array.
            var callbacks = _saveCallbacks.ToArray();
            _saveCallbacks.Clear();
            foreach (var (guid, callback) in callbacks)
            {
                if (_runtimeRegisters.TryGetValue(guid, out var register))
                {
                    register.RunSave(callback);
                }
                else
                {
                    // An unknown Guid is logged and skipped; the remaining children still run.
                    Debug.LogError($"Save register {RegisterID}: no runtime register {guid}");
                }
            }
        }

        #endregion

        #region LOAD

        public T GetValue<T>(uint p_index, bool p_isOptional = false)
        {
            // Here p_isOptional only controls the warning; a missing value returns default(T).
            return ReadValue((int)p_index, default(T), !p_isOptional);
        }

        /// <summary>
        /// Never logs; a missing index returns the caller's default.
        /// </summary>
        public T GetValue<T>(int p_index, T p_defaultValue = default) => ReadValue(p_index, p_defaultValue, false);

        /// <summary>
        /// Reads the index after the last one read; for example, GetValue&lt;T&gt;(3u) then
        /// GetValue&lt;T&gt;() reads 4, with a warning if it is absent.
        /// </summary>
        public T GetValue<T>() => ReadValue(_lastReadIndex + 1, default(T), true);

        public void SubscribeRuntimeRegisterLoadCallback(Guid p_registerGuid, Action<ILoadRegisterController> p_callback)
        {
            _loadCallbacks.Add((p_registerGuid, p_callback));
        }

        public void SubscribePostLoadedCallback(Action p_callback)
        {
            _postLoadedCallbacks.Add(p_callback);
        }

        /// <summary>Runs the owner's load, then the load callbacks of its runtime registers (recursively).</summary>
        internal void RunLoad(Action<ILoadRegisterController> p_load, List<Action> p_postLoadedCallbacks)
        {
            _lastReadIndex = -1;
            // The same list instance is passed to every child, so post-loaded callbacks from the
            // whole tree collect in one place.
            _postLoadedCallbacks = p_postLoadedCallbacks;
            p_load(this);

            var callbacks = _loadCallbacks.ToArray();
            _loadCallbacks.Clear();
            foreach (var (guid, callback) in callbacks)
            {
                if (_runtimeRegisters.TryGetValue(guid, out var register))
                {
                    register.RunLoad(callback, p_postLoadedCallbacks);
                }
                else
                {
                    Debug.LogError($"Load register {RegisterID}: no runtime register {guid}");
                }
            }
        }

        private T ReadValue<T>(int p_index, T p_defaultValue, bool p_logIfMissing)
        {
            // The cursor moves even when the index is missing, so in-order reads continue past a
            // gap.
            _lastReadIndex = p_index;
            if (_values.TryGetValue(p_index, out var value))
            {
                return (T)value;
            }

            if (p_logIfMissing)
            {
                Debug.LogWarning($"Register {RegisterID}: no value at index {p_index}");
            }

            return p_defaultValue;
        }

        #endregion
    }
}
