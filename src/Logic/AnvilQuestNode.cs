/*
 * Tracks a quest objective that completes once a chosen item scheme has been crafted at the anvil
 * a set number of times. The base class hands over the anvil stage manager through SubscribeEvents
 * and UnsubscribeEvents, and this node listens to its OnCrafted event. Each craft of the matching
 * scheme raises the counter and publishes an update, and reaching the target publishes process.
 * The counter is written to save slot 0 and read back from the same slot on load.
 */
using ElleLia.VF.Items.Data;
using ElleLia.VF.Construction.Data;
using UnityEngine;

using ElleLia.VF.Extraction.Logic;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Production.Forge.Logic;

using ElleLia.VF.Quests.Logic;
using ElleLia.VF.Save;
using ElleLia.Core.Management.Logic;
using ElleLia.Core.Quests.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Items.Inventory.Equipment.Logic;
using ElleLia.VF.ApiModels;
using ElleLia.VF.Quests;

namespace ElleLia.VF.Production.Logic
{
    // Anvil
    [NodeGroup("Production")]
    public class AnvilQuestNode : ProductionQuestNode<AnvilStageManager>
    {
        private static readonly string _key = "anvil";

        [SerializeField] private int _amount = 1;
        [SerializeField] private ElleLia.VF.Items.Data.ItemSchemeSO _scheme;

        /// <summary>
        /// Matching crafts so far. ResetData sets it back to zero, and it is persisted in save slot
        /// 0.
        /// </summary>
        private int _counter;

        protected override void SubscribeEvents(AnvilStageManager p_stageManager)
        {
            p_stageManager.OnCrafted += CraftedHandler;
        }

        protected override void UnsubscribeEvents(AnvilStageManager p_stageManager)
        {
            p_stageManager.OnCrafted -= CraftedHandler;
        }

        protected override void ResetData()
        {
            _counter = 0;
        }

        public override string GetObjectiveText()
        {
            // The localized template gets three placeholders: {0} is the scheme name, {1} the
            // current count and {2} the target amount.
            return string.Format(LocalizationManager.GetLocalizedText("Quests", _key), _scheme.Data.Name, _counter, _amount);
        }

        private void CraftedHandler(ElleLia.VF.Items.Data.ItemSchemeSO p_scheme)
        {
            // Reference comparison, so crafts of any other scheme are ignored and leave the
            // counter unchanged.
            if (_scheme != p_scheme)
            {
                return;
            }

            _counter++;
            PublishOnUpdate();

            // Uses >= rather than ==, so with _amount 3 the third craft publishes process and
            // every later matching craft publishes it again.
            if (_counter >= _amount)
            {
                PublishOnProcess();
            }
        }

        #region Save

        protected override string SaveRegisterGuid() { return "b3178da7-9fbf-4b16-89ef-90e10b95af71"; }

        protected override void OnSave(ISaveRegisterController p_register)
        {
            // Slot key 0u must match the key read in OnLoad.
            p_register.SetValue(0u, _counter, true);
        }

        protected override void OnLoad(ILoadRegisterController p_register)
        {
            _counter = p_register.GetValue<int>(0u, true);
        }

        #endregion
    }
}
