/*
 * Quest objective that counts cooked items picked from a campfire. Each pick whose scheme matches
 * _productScheme increments the counter and publishes an update. Once the count reaches _amount,
 * the node publishes process. The objective text uses the name of _scheme, not _productScheme,
 * along with the count and target. The counter resets on ResetData and is saved and loaded under
 * register key 0.
 */
using ElleLia.Core.Quests.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Production.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Cooking.Logic
{
    [NodeGroup("Production")]
    public class CookingCampfireQuestNode : ProductionQuestNode<CookingCampfireObjectManager>
    {
        private static readonly string _key = "campfire";

        [SerializeField]
        private ItemSchemeSO _scheme;

        [SerializeField]
        [Min(1)]
        private int _amount = 1;

        [SerializeField]
        private ItemSchemeSO _productScheme;

        private int _counter;

        protected override void SubscribeEvents(CookingCampfireObjectManager p_stageManager) => p_stageManager.OnPickCooked += CookedHandler;
        protected override void UnsubscribeEvents(CookingCampfireObjectManager p_stageManager) => p_stageManager.OnPickCooked -= CookedHandler;

        protected override void ResetData()
        {
            _counter = 0;
        }

        private void CookedHandler(ItemSchemeSO p_scheme)
        {
            if (_productScheme != p_scheme)
            {
                return;
            }
            
            _counter++;
            PublishOnUpdate();

            // Because this uses >=, every matching pick after the target is reached publishes
            // process again.
            if (_counter >= _amount)
            {
                PublishOnProcess();
            }
        }

        protected override object[] GetLocalizedArgs() => new object[] { _scheme.Data.Name, _counter, _amount };

        protected override string SaveRegisterGuid() => "b3178da7-9fbf-4b16-89ef-90e10b95af71";

        /// <summary>
        /// Saving and loading must use the same key 0 and the int type for the counter to
        /// round-trip.
        /// </summary>
        protected override void OnSave(ISaveRegisterController p_register) => p_register.SetValue(0u, _counter);
        protected override void OnLoad(ILoadRegisterController p_register) => _counter = p_register.GetValue<int>(0u);
    }
}
