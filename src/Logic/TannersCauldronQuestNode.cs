/*
 * Quest node that counts completed cauldron recipes whose resource is one chosen item, shows the
 * item name with count and target, and completes once the target is met. The counter is cleared by
 * ResetData and stored in slot 0 of its register.
 */
namespace ElleLia.VF.Production.Logic
{
    using ElleLia.Core.Quests.Logic;
    using ElleLia.Core.Save.Logic;
    using ElleLia.VF.Items.Data;
    using ElleLia.VF.Production.Data;
    using System;
    using UnityEngine;

    [NodeGroup("Production")]
    public class TannersCauldronQuestNode : ProductionQuestNode<TannersCauldronStageManager>
    {
        #region CONSTANTS

        private static readonly string _key = "tanners_cauldron";

        #endregion CONSTANTS

        #region SERIALIZE FIELDS

        [SerializeField]
        private int _amount = 1;

        [SerializeField]
        private ItemSchemeSO _itemScheme;

        #endregion SERIALIZE FIELDS

        private int _counter;

        #region QUEST

        protected override void SubscribeEvents(TannersCauldronStageManager p_stageManager)
        {
            p_stageManager.OnCompletedRecipe += CompletedHandler;
        }

        protected override void UnsubscribeEvents(TannersCauldronStageManager p_stageManager)
        {
            p_stageManager.OnCompletedRecipe -= CompletedHandler;
        }

        protected override void ResetData()
        {
            _counter = 0;
        }

        public override string GetObjectiveText()
        {
            // The shown count is capped here rather than stored capped: with target 3 and counter
            // 5 the text shows 3 of 3.
            return String.Format(LocalizationManager.GetLocalizedText("Quests", _key), _itemScheme.Data.Name, Mathf.Min(_amount, _counter), _amount);
        }

        #endregion QUEST

        #region EVENTS

        private void CompletedHandler(TannersCauldronRecipe p_recipe)
        {
            // Recipes for other resources are ignored and publish nothing.
            if (p_recipe.Resource != _itemScheme)
                return;

            // Each matching recipe adds exactly one.
            _counter++;

            PublishOnUpdate();

            // Once the target is met, completion is published again on every further matching
            // recipe.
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
