/*
 * Quest objective that counts how many bars of one configured scheme finish heating at a forge
 * stage. It listens to the stage manager's OnIngotHeated and ignores bars whose ID does not match
 * the scheme. Each match publishes an update, and a process event follows once the count reaches
 * the target. The count is kept across saves.
 */
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Quests.Logic;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Production.Logic;

namespace ElleLia.VF.Production.Forge.Logic
{
    [NodeGroup("Production")]
    public class ForgeQuestNode : ProductionQuestNode<ForgeStageManager>
    {
        /// <summary>
        /// Key of the localized objective template in the Quests table.
        /// </summary>
        private static readonly string _key = "forge";
        
        [UnityEngine.SerializeField] private BarSchemeSO _ingotScheme = null;
        
        [UnityEngine.SerializeField] private int _amount = 1;
        
        private int _counter = 0;
        protected override void SubscribeEvents(ForgeStageManager p_stageManager)
        {
            p_stageManager.OnIngotHeated += IngotHeatedHandler;
        }

        protected override void UnsubscribeEvents(ForgeStageManager p_stageManager)
        {
            p_stageManager.OnIngotHeated -= IngotHeatedHandler;
        }

        /// <summary>
        /// The count is the only per-run state, so resetting it restarts progress.
        /// </summary>
        protected override void ResetData()
        {
            _counter = 0;
        }
        
        public override string GetObjectiveText()
        {
            // The template receives the scheme name, the current count and the target, in that
            // order.
            return string.Format(LocalizationManager.GetLocalizedText("Quests", _key), _ingotScheme.Data.Name, _counter, _amount);
        }
        private void IngotHeatedHandler(IForgeStageBarManager p_barManager)
        {
            // Compares the bar's first ID part with the scheme's element ID, so bars of other
            // schemes are not counted.
            if(p_barManager.Bar.ID.Uint1 != _ingotScheme.ElementID.Value)
            {
                return;
            }
            _counter++;
            PublishOnUpdate();
            // Because this uses >=, every further matching bar after the target also publishes a
            // process event.
            if (_counter >= _amount)
            {
                PublishOnProcess();
            }
        }

        protected override string SaveRegisterGuid() => "b3178da7-9fbf-4b16-89ef-90e10b95af71";
        protected override void OnSave(ElleLia.Core.Save.Logic.ISaveRegisterController p_register)
        {
            // The count lives in slot 0 and OnLoad reads it back from the same slot.
            p_register.SetValue(0u, _counter);
        }
        protected override void OnLoad(ElleLia.Core.Save.Logic.ILoadRegisterController p_register)
        {
            _counter = p_register.GetValue<int>(0u);
        }
    }
}
