/*
 * Quest objective that publishes process each time fuel is added to a campfire, through its fuel
 * controller's OnFuelAdded event. Its objective text is the localized "campfire_fuel" entry in the
 * Quests table.
 */
using ElleLia.Core.Quests.Logic;
using ElleLia.VF.Production.Logic;
using ElleLia.VF.Settlement.Logic;

namespace ElleLia.VF.Production.Cooking.Logic
{
    [NodeGroup("Production")]
    public class FuelCampfireQuestNode : ProductionQuestNode<CookingCampfireObjectManager>
    {
        private static readonly string _key = "campfire_fuel";

        protected override void SubscribeEvents(CookingCampfireObjectManager p_stageManager) => p_stageManager.FuelController.OnFuelAdded += FuelAddedHandler;
        protected override void UnsubscribeEvents(CookingCampfireObjectManager p_stageManager) => p_stageManager.FuelController.OnFuelAdded -= FuelAddedHandler;

        public override string GetObjectiveText() => LocalizationManager.GetLocalizedText("Quests", _key);

        private void FuelAddedHandler(WorkStationFuelController p_fuelController) => PublishOnProcess();
        /// <summary>
        /// The node keeps no counter, so it supplies no save register.
        /// </summary>
        protected override string SaveRegisterGuid() => null;
    }
}
