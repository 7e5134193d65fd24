/*
 * A quest objective that counts how often the player uses an item whose scheme is in the shared
 * "any_food" list, which PrepareAnyFoodQuestNode fills as food is cooked. It listens to the
 * player's item-usage event only while enabled. Each matching use increments the counter and
 * publishes an update, and reaching the target removes the shared list and publishes completion.
 * The counter is saved and loaded at key 0.
 */
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Quests.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Cooking.Logic
{
    [NodeGroup("Production")]
    public class EatPreparedFoodQuestNode : QuestNode
    {
        private static readonly string _key = "eat_prepared_food";
        
        /// <summary>
        /// Number of matching uses needed. Set in the inspector, default 1.
        /// </summary>
        [SerializeField] private int _amount = 1;
        
        private IItemUsageObjectManager _itemUsageManager;
        private int _counter;

        protected override void OnInitialize(IObjectContainer p_playerContainer)
        {
            // Resolved once at initialization; OnEnabled and OnDisabled then subscribe to and
            // unsubscribe from it.
            _itemUsageManager = p_playerContainer.GetElement<IItemUsageObjectManager>(true);
        }

        protected override void OnEnabled(IObjectContainer p_playerContainer)
        {
            _itemUsageManager.OnUsedItem += UsedItemHandler;
        }

        protected override void OnDisabled(IObjectContainer p_playerContainer)
        {
            _itemUsageManager.OnUsedItem -= UsedItemHandler;
        }

        protected override void ResetData()
        {
            _counter = 0;
        }

        protected void UsedItemHandler(UsableItem p_usableItem)
        {
            List<ItemSchemeSO> foodSchemes = VariablesController.Get<List<ItemSchemeSO>>("any_food");

            // Without the list nothing counts, so using food before any has been cooked does not
            // advance the objective.
            if (foodSchemes == null)
            {
                return;
            }
            
            bool isFoodScheme = false;
            
            foreach (ItemSchemeSO itemScheme in foodSchemes)
            {
                // An item matches when its ID's Uint1 equals a scheme's ElementID value.
                if (p_usableItem.ID.Uint1 == itemScheme.ElementID.Value)
                {
                    isFoodScheme = true;
                    break;
                }
            }

            if (!isFoodScheme)
            {
                return;
            }

            _counter += 1;
            
            PublishOnUpdate();

            // Removing the list on completion means later uses find no list and stop counting.
            if (_counter >= _amount)
            {
                VariablesController.Remove("any_food");
                PublishOnProcess();
            }
        }

        public override string GetObjectiveText()
        {
            // The shown count is clamped to the target, for example 3 of 2 displays as 2 of 2.
            return string.Format(LocalizationManager.GetLocalizedText("Quests", _key),
                Mathf.Min(_amount, _counter), _amount);
        }

        protected override string SaveRegisterGuid() => "b3178da7-9fbf-4b16-89ef-90e10b95af71";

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
