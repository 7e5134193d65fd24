/*
 * Quest node that reports progress when the forming stage of the watched pouring stage's station
 * exits; it keeps no counter of its own and returns no save id.
 */
namespace ElleLia.VF.Production.Logic
{
    using ElleLia.Core.Quests.Logic;
    using ElleLia.VF.Settlement.Logic;

    [NodeGroup("Production")]
    public class SmelterFormingQuestNode : ProductionQuestNode<PouringStageManager>
    {
        #region CONSTANTS

        private static readonly string _key = "smelter_forming";

        #endregion CONSTANTS

        #region QUEST

        protected override void SubscribeEvents(PouringStageManager p_stageManager)
        {
            // Listens on the forming stage, reached through the pouring stage's station, not on
            // the pouring stage itself.
            p_stageManager.Station.GetStage<FormingStageManager>().OnExited += ExitedHandler;
        }

        protected override void UnsubscribeEvents(PouringStageManager p_stageManager)
        {
            p_stageManager.Station.GetStage<FormingStageManager>().OnExited -= ExitedHandler;
        }

        public override string GetObjectiveText()
        {
            return LocalizationManager.GetLocalizedText("Quests", _key);
        }

        #endregion QUEST

        #region EVENTS

        private void ExitedHandler(IWorkStationStageManager p_stageManager)
        {
            // Any forming exit counts, whatever was formed.
            PublishOnProcess();
        }

        #endregion EVENTS

        #region SAVE

        protected override string SaveRegisterGuid()
        {
            return null;
        }

        #endregion SAVE
    }
}
