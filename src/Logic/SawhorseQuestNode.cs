/*
 * Quest objective that counts saw actions reported by the sawhorse stage manager's OnSaw event. It
 * publishes progress on each action and completion once the count reaches the target. The count is
 * saved under key 0 and cleared by ResetData.
 */
using ElleLia.Core.Quests.Logic;
using ElleLia.Core.Save.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Logic
{
    [NodeGroup("Production")]
    public class SawhorseQuestNode : ProductionQuestNode<SawhorseStageManager>
    {
        [SerializeField] private int _amount = 1;
        
        private static readonly string _key = "sawhorse";
        private int _counter;
        
        protected override void SubscribeEvents(SawhorseStageManager p_stageManager)
        {
            p_stageManager.OnSaw += SawHandler;
        }

        protected override void UnsubscribeEvents(SawhorseStageManager p_stageManager)
        {
            p_stageManager.OnSaw -= SawHandler;
        }

        protected override void ResetData()
        {
            _counter = 0;
        }

        public override string GetObjectiveText()
        {
            // The count is not capped here, so the text can go above the target, for example 4 of
            // 3.
            return string.Format(LocalizationManager.GetLocalizedText(p_key: _key, p_stringTable: "Quests"),
                _counter, _amount);
        }

        private void SawHandler()
        {
            _counter++;
            PublishOnUpdate();

            // Fires again on every saw action after the target has been reached.
            if (_counter >= _amount)
            {
                PublishOnProcess();
            }
        }

        protected override void OnSave(ISaveRegisterController p_register)
        {
            p_register.SetValue(0u, _counter);
        }

        protected override void OnLoad(ILoadRegisterController p_register)
        {
            _counter = p_register.GetValue<int>(0u);
        }

        protected override string SaveRegisterGuid()
        {
            return "b3178da7-9fbf-4b16-89ef-90e10b95af71";
        }
    }
}
