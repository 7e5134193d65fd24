/*
 * Quest objective that counts crafted potions of one chosen item. It hooks the herbal stage
 * manager's crafted event and matches each reported scheme's product against the configured item
 * by element ID. It then reports progress and completion to the quest system. The count is saved
 * in the register under key 0 and cleared by ResetData.
 */
using ElleLia.Core.Quests.Data;
using ElleLia.Core.Quests.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Items.Data;
using UnityEngine;

namespace ElleLia.VF.Production.Logic
{
    [NodeGroup("Production")]
    public class HerbalQuestNode : ProductionQuestNode<HerbalStageManager>
    {
        [SerializeField] private int _amount = 1;
        [SerializeField] private ItemSchemeSO _scheme;
        
        private static readonly string _key = "workbench";
        private int _counter;
        
        protected override void SubscribeEvents(HerbalStageManager p_stageManager)
        {
            p_stageManager.OnSchemeCrafted += CraftedHandler;
        }

        protected override void UnsubscribeEvents(HerbalStageManager p_stageManager)
        {
            p_stageManager.OnSchemeCrafted -= CraftedHandler;
        }

        protected override void ResetData()
        {
            _counter = 0;
        }

        public override string GetObjectiveText()
        {
            // The shown count is capped by the target, so with _amount 3 and _counter 5 the text
            // shows 3 of 3.
            return string.Format(LocalizationManager.GetLocalizedText(p_key: _key, p_stringTable: "Quests"),
                _scheme.Data.Name, Mathf.Min(_amount, _counter), _amount);
        }

        private void CraftedHandler(PotionProductionSchemeSO p_potionScheme)
        {
            if (p_potionScheme.Product.ElementID != _scheme.ElementID)
            {
                return;
            }
            
            _counter++;
            PublishOnUpdate();

            // This runs on every matching craft once the target is met, not just the first time
            // the target is reached.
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
