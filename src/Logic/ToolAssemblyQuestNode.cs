/*
 * Tracks a quest objective that completes after a set number of crafts of one tool assembly
 * scheme. It subscribes to a stage manager's OnCrafted event and counts only crafts whose scheme
 * matches the configured one. It reports progress on every match and completion once the count
 * reaches the target. The count is saved in slot 0 of its register and restored on load.
 */
using ElleLia.Core.Quests.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Production.Data;
using UnityEngine;

namespace ElleLia.VF.Production.Logic
{
    [NodeGroup("Production")]
    public class ToolAssemblyQuestNode : ProductionQuestNode<ToolAssemblyStageManager>
    {
        [SerializeField] private int _amount = 1;

        private static readonly string _key = "tool_assembly";

        [SerializeField]
        private ToolAssemblySchemeSO _scheme;

        private int _counter;

        protected override void ResetData()
        {
            _counter = 0;
        }

        protected override void SubscribeEvents(ToolAssemblyStageManager p_stageManager)
        {
            p_stageManager.OnCrafted += CraftedHandler;
        }

        protected override void UnsubscribeEvents(ToolAssemblyStageManager p_stageManager)
        {
            p_stageManager.OnCrafted -= CraftedHandler;
        }

        public override string GetObjectiveText()
        {
            // Mathf.Min clamps the shown progress to the target, so crafting 4 against a target of
            // 3 still reads as 3 of 3.
            return string.Format(LocalizationManager.GetLocalizedText("Quests", _key),
                _scheme.ItemScheme.Data.Name, Mathf.Min(_amount, _counter), _amount);
        }

        private void CraftedHandler(ToolAssemblySchemeSO p_scheme)
        {
            if (_scheme != p_scheme)
            {
                return;
            }

            _counter++;
            PublishOnUpdate();
            // The check uses >=, so every matching craft past the target publishes the process
            // signal again.
            if (_counter >= _amount)
            {
                PublishOnProcess();
            }
        }

        /// <summary>
        /// This fixed identifier ties saved counter data to this node type, so changing it would
        /// orphan existing saves.
        /// </summary>
        protected override string SaveRegisterGuid()
        {
            return "b3178da7-9fbf-4b16-89ef-90e10b95af71";
        }

        protected override void OnSave(ISaveRegisterController p_register)
        {
            p_register.SetValue(0, _counter);
        }

        protected override void OnLoad(ILoadRegisterController p_register)
        {
            _counter = p_register.GetValue<int>(0);
        }
    }
}
