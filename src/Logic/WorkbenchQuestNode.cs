/*
 * Quest objective that counts workbench crafts of one scheme. It listens to the stage manager's
 * OnCrafted event, counts matches by element ID, publishes an update on each match and publishes
 * completion once the count reaches the target. The counter is cleared by ResetData and kept in
 * save slot 0.
 */
using ElleLia.Core.Quests.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Production.Workbench.Logic;
using ElleLia.VF.Settlement.Data;
using UnityEngine;
using UnityEngine.Serialization;

namespace ElleLia.VF.Production.Logic
{
    [NodeGroup("Production")]
    public class WorkbenchQuestNode : ProductionQuestNode<WorkbenchStageManager>
    {
        private static readonly string _key = "workbench";

        [SerializeField]
        private WorkStationItemSchemeSO _scheme;
        [SerializeField]
        private int _amount = 1;

        private int _counter;

        protected override void SubscribeEvents(WorkbenchStageManager p_stageManager)
        { 
            p_stageManager.OnCrafted += CraftedHandler;
        }

        protected override void UnsubscribeEvents(WorkbenchStageManager p_stageManager)
        { 
            p_stageManager.OnCrafted -= CraftedHandler;
        }
        
        protected override void ResetData()
        {
            _counter = 0;
        }

        public override string GetObjectiveText()
        {
            // The shown count is capped at the target, so 5 crafts against a target of 3 read as 3
            // of 3.
            return string.Format(LocalizationManager.GetLocalizedText("Quests", _key), _scheme.ItemScheme.Data.Name, Mathf.Min(_amount, _counter), _amount);
        }

        private void CraftedHandler(WorkStationItemSchemeSO p_scheme)
        {
            if (p_scheme.ElementID != _scheme.ElementID)
                return;
            
            _counter++;
            
            PublishOnUpdate();
            
            // Because the test is greater or equal, completion is published again on each further
            // match once the target is reached.
            if (_counter >= _amount)
                PublishOnProcess();
        }

        /// <summary>
        /// Fixed key for this node type's save register; it must stay unchanged for saved counters
        /// to load.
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
