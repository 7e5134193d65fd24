/*
 * Quest objective that counts pieces cut in one sawyer mode. It subscribes to the belt's OnStopped
 * event, and each stop while the gearbox is in the target mode adds the belt's cached output
 * amount to a counter capped at the target. Every counted stop publishes an update, and reaching
 * the target publishes processing. ResetData sets the counter to zero; the counter is saved in
 * register slot 0 and shown through a localized objective text.
 */
using UnityEngine;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Production.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Items.Inventory;
using ElleLia.VF.Items.Inventory.Data;
using ElleLia.VF.Items.Data;
using ElleLia.Core.Quests.Logic;
using ElleLia.Core.Save.Logic;
namespace ElleLia.VF.Production.Logic
{
    [NodeGroup("Production")]
    public class SawyerQuestNode : ProductionQuestNode<SawyerBeltStageManager>
    {
        [SerializeField] private SawyerStationModeSO _mode;
        [SerializeField] private int _amount = 1;
        private static readonly string _key = "sawyer_station";
        private SawyerBeltStageManager _cacheBeltManager;
        private int _counter;

        protected override void SubscribeEvents(SawyerBeltStageManager p_beltManager)
        {
            // Removing the handler before adding it keeps repeated subscribe calls from attaching
            // it twice, which would count one stop twice.
            p_beltManager.OnStopped -= BeltStoppedHandler;
            p_beltManager.OnStopped += BeltStoppedHandler;
            // The handler reads the station and the output amount from this cached manager rather
            // than from its argument.
            _cacheBeltManager = p_beltManager;
        }

        protected override void UnsubscribeEvents(SawyerBeltStageManager p_beltManager)
        {
            // The player leaves the belt loaded and starts it from the reel: keep counting while enabled.
            if (IsEnabled && p_beltManager.HasLargeResource) return;
            p_beltManager.OnStopped -= BeltStoppedHandler;
        }

        protected override void ResetData()
        {
            _counter = 0;
        }

        public override string GetObjectiveText()
        {
            // The localized template receives the output resource name, the current count and the
            // target, in that order.
            return string.Format(LocalizationManager.GetLocalizedText("Quests", _key), _mode.OutputResourceType.Name, _counter, _amount);
        }

        private void BeltStoppedHandler(SawyerBeltStageManager p_beltManager)
        {
            // The mode is checked at the moment the belt stops; stops in any other gearbox mode
            // are ignored.
            if(_cacheBeltManager.Station.GetStage<SawyerGearboxStageManager>().CurrentMode != _mode)
            {
                return;
            }
            _counter += _cacheBeltManager.CacheOutputAmount;
            // Cap example: with _amount 5, a counter of 3 and a stop that outputs 4 pieces, the
            // counter becomes 5, not 7.
            _counter = Mathf.Min(_counter, _amount);
            PublishOnUpdate();
            // Processing is published on each counted stop once the target is reached.
            if(_counter >= _amount)
            {
                PublishOnProcess();
            }
        }

        protected override string SaveRegisterGuid()
        {
            return "b3178da7-9fbf-4b16-89ef-90e10b95af71";
        }

        protected override void OnSave(ISaveRegisterController p_register)
        {
            p_register.SetValue<int>(0, _counter);
        }

        protected override void OnLoad(ILoadRegisterController p_register)
        {
            _counter = p_register.GetValue<int>(0);
        }
    }
}
