using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Save.Logic;
using UnityEngine;
using UnityEngine.Localization;

namespace ElleLia.Core.Quests.Logic
{
    /// <summary>The group a quest node is listed under in the quest editor.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class NodeGroupAttribute : Attribute
    {
        public string Group { get; }

        public NodeGroupAttribute(string p_group)
        {
            Group = p_group;
        }
    }

    /// <summary>Values the quest nodes share (e.g. the foods cooked for a later "eat it" objective).</summary>
    public static class VariablesController
    {
        private static readonly Dictionary<string, object> _variables = new Dictionary<string, object>();

        public static bool Exists(string p_name) => _variables.ContainsKey(p_name);

        public static void Add(string p_name, object p_value) => _variables[p_name] = p_value;

        public static T Get<T>(string p_name) => _variables.TryGetValue(p_name, out object value) && value is T typed ? typed : default;

        public static void Remove(string p_name) => _variables.Remove(p_name);
    }

    /// <summary>
    /// One objective of a quest. The host initializes it with the player's container, enables it while the
    /// objective is current, and reads its progress (OnUpdated) and completion (IsCompleted, OnCompleted).
    /// </summary>
    public abstract class QuestNode : ScriptableObject, ISavable
    {
        public const string SAVE_REGISTER_ID = "quest node";

        // The objective's text; its arguments come from GetLocalizedArgs.
        [SerializeField] private LocalizedString _objectiveText;

        public bool IsEnabled { get; private set; }
        public bool IsCompleted { get; private set; }

        public event Action<QuestNode> OnUpdated;
        public event Action<QuestNode> OnCompleted;

        protected IObjectContainer PlayerContainer { get; private set; }

        public string SaveRegisterID => SAVE_REGISTER_ID;
        public bool CanSaveObject => true;

        public void Initialize(IObjectContainer p_playerContainer)
        {
            PlayerContainer = p_playerContainer;
            OnInitialize(p_playerContainer);
        }

        public void Enable()
        {
            if (IsEnabled || IsCompleted)
            {
                return;
            }

            IsEnabled = true;
            OnEnabled(PlayerContainer);
        }

        public void Disable()
        {
            if (!IsEnabled)
            {
                return;
            }

            IsEnabled = false;
            OnDisabled(PlayerContainer);
        }

        public virtual string GetObjectiveText()
        {
            if (_objectiveText == null)
            {
                return name;
            }

            return string.Format(_objectiveText.GetLocalizedString(), GetLocalizedArgs());
        }

        protected virtual object[] GetLocalizedArgs() => Array.Empty<object>();

        protected virtual void OnInitialize(IObjectContainer p_playerContainer)
        {
        }

        protected virtual void OnEnabled(IObjectContainer p_playerContainer)
        {
        }

        protected virtual void OnDisabled(IObjectContainer p_playerContainer)
        {
        }

        // The quest system's save of a node: whether it is completed, and the node's own values (OnSave) in a register
        // of their own under its SaveRegisterGuid, so that nodes sharing a guid don't overwrite one another.
        public void Save(ISaveRegisterController p_register)
        {
            p_register.SetValue(0, IsCompleted);
            if (SaveRegisterGuid() != null)
            {
                Guid nodeRegister = p_register.CreateRuntimeRegister(SaveRegisterGuid());
                p_register.SubscribeRuntimeRegisterSaveCallback(nodeRegister, OnSave);
                p_register.SetValue(1, nodeRegister);
            }
        }

        public void Load(ILoadRegisterController p_register)
        {
            if (p_register.GetValue<bool>(0))
            {
                IsCompleted = true;
                Disable();
            }

            if (SaveRegisterGuid() != null)
            {
                p_register.SubscribeRuntimeRegisterLoadCallback(p_register.GetValue<Guid>(1), OnLoad);
            }
        }

        // The reset hook of the game's quest system, which the module's nodes override; nothing here calls it.
        protected virtual void ResetData()
        {
        }

        protected virtual string SaveRegisterGuid() => null;

        protected virtual void OnSave(ISaveRegisterController p_register)
        {
        }

        protected virtual void OnLoad(ILoadRegisterController p_register)
        {
        }

        protected void PublishOnUpdate()
        {
            OnUpdated?.Invoke(this);
        }

        // The objective is met: the node stops listening and tells the host.
        protected void PublishOnProcess()
        {
            if (IsCompleted)
            {
                return;
            }

            IsCompleted = true;
            Disable();
            OnCompleted?.Invoke(this);
        }
    }
}
