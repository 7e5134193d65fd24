/*
 * A quest objective that counts dishes cooked at CookingProcessStageManager stations, using the
 * subscribe hooks of ProductionQuestNode. Each OnSchemeCrafted adds the product to the shared
 * "any_food" list (created on first use), increments the counter and publishes an update.
 * Completion is published once the target is reached. EatPreparedFoodQuestNode reads and removes
 * the same list.
 */
using System.Collections.Generic;
using ElleLia.Core.Quests.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.Cooking.Data;
using ElleLia.VF.Production.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Cooking.Logic
{
    [NodeGroup("Production")]
    public class PrepareAnyFoodQuestNode : ProductionQuestNode<CookingProcessStageManager>
    {
        private static readonly string _key = "prepare_any_food";
        
        /// <summary>
        /// Number of cooked dishes needed. Set in the inspector, default 1.
        /// </summary>
        [SerializeField] private int _amount = 1;

        private int _counter;

        protected override void ResetData()
        {
            _counter = 0;
        }
 
        protected override void SubscribeEvents(CookingProcessStageManager p_stageManager)
        {
            p_stageManager.OnSchemeCrafted += CookedHandler;
        }

        protected override void UnsubscribeEvents(CookingProcessStageManager p_stageManager)
        {
            p_stageManager.OnSchemeCrafted -= CookedHandler;
        }

        public override string GetObjectiveText()
        {
            // The shown count is clamped to the target so extra cooking never shows more than the
            // goal.
            return string.Format(LocalizationManager.GetLocalizedText("Quests", _key),
                Mathf.Min(_amount, _counter), _amount);
        }

        /// <summary>
        /// Products keep being added after the target is met, and completion is published on every
        /// cook from then on. For example, with a target of 2, the second cook sets the counter to
        /// 2 and publishes completion.
        /// </summary>
        private void CookedHandler(CookingRecipeSO p_recipe)
        {
            if (!VariablesController.Exists("any_food"))
            {
                VariablesController.Add("any_food", new List<ItemSchemeSO>(1));
            }
            VariablesController.Get<List<ItemSchemeSO>>("any_food").Add(p_recipe.Product);
            
            _counter += 1;
            PublishOnUpdate();

            if (_counter >= _amount)
            {
                PublishOnProcess();
            }
        }
        
        protected override string SaveRegisterGuid() => "b3178da7-9fbf-4b16-89ef-90e10b95af71";

        protected override void OnSave(ISaveRegisterController p_register)
        {
            // Only the counter is saved. The "any_food" list lives in VariablesController.
            p_register.SetValue(0, _counter);
        }

        protected override void OnLoad(ILoadRegisterController p_register)
        {
            _counter = p_register.GetValue<int>(0);
        }
    }
}
