/*
 * Quest node that counts units of one scheme in the smelting stage's cached orders each time that
 * stage exits, shows the scheme name with count and target, and completes when the target is
 * reached. The counter is cleared by ResetData and stored in slot 0 of its register.
 */
namespace ElleLia.VF.Production.Logic
{
    using ElleLia.Core.Architecture.Data;
    using ElleLia.Core.Quests.Logic;
    using ElleLia.Core.Save.Logic;
    using ElleLia.VF.Items.Data;
    using ElleLia.VF.Settlement.Data;
    using ElleLia.VF.Settlement.Logic;
    using System;
    using UnityEngine;

    [NodeGroup("Production")]
    public class SmelterSmeltingQuestNode : ProductionQuestNode<SmeltingStageManager>
    {
        #region CONSTANTS

        private static readonly string _key = "smelter_smelting";

        #endregion CONSTANTS

        #region SERIALIZE FIELDS

        [SerializeField]
        [Min(1)]
        private int _amount = 1;

        [SerializeField]
        private WorkStationItemSchemeSO _scheme;

        #endregion SERIALIZE FIELDS

        private int _counter;

        #region QUEST

        protected override void SubscribeEvents(SmeltingStageManager p_stageManager)
        {
            p_stageManager.OnExited += ExitedHandler;
        }

        protected override void UnsubscribeEvents(SmeltingStageManager p_stageManager)
        {
            p_stageManager.OnExited -= ExitedHandler;
        }

        protected override void ResetData()
        {
            _counter = 0;
        }

        public override string GetObjectiveText()
        {
            return String.Format(LocalizationManager.GetLocalizedText("Quests", _key), _scheme.ItemScheme.Data.Name, _counter, _amount);
        }

        #endregion QUEST

        #region EVENTS

        private void ExitedHandler(IWorkStationStageManager p_stageManager)
        {
            SmeltingStageManager stageManager = p_stageManager as SmeltingStageManager;

            // Orders are null when nothing is cached, such as after a broken process, so such
            // exits add nothing.
            if (stageManager.Orders == null) return;

            foreach (var order in stageManager.Orders)
                if (order.Scheme == _scheme)
                    _counter += order.Amount;
            // Capped at the target: with target 5, counter 3 and a matching order of 4, the sum 7
            // becomes 5, so the text shows 5 of 5.
            _counter = Mathf.Min(_counter, _amount);

            PublishOnUpdate();

            // Progress is published before completion so the display updates first.
            if (_counter >= _amount)
                PublishOnProcess();
        }

        #endregion EVENTS

        #region SAVE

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

        #endregion SAVE
    }
}
