/*
 * Completes a quest objective when a tool matching the configured scheme is sharpened at the
 * grindstone. The node listens to the grindstone stage manager's OnSharpen event and publishes
 * process on the first matching tool, with no counter and no saved state.
 */
using ElleLia.Core.Quests.Logic;
using ElleLia.VF.Construction.Data;
using UnityEngine;
using ElleLia.VF.Quests.Logic;
using ElleLia.VF.UI;
using UnityEngine.Analytics;
using ElleLia.VF.Settlement.Logic;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Items.Data;

namespace ElleLia.VF.Production.Logic
{
    // Grindstone
    [NodeGroup("Production")]
    public class GrindstoneQuestNode : ProductionQuestNode<GrindstoneStageManager>
    {
        private static readonly string _key = "grindstone";

        [SerializeField]
        private ToolSchemeSO _scheme;

        protected override void SubscribeEvents(GrindstoneStageManager p_stageManager)
        {
            p_stageManager.OnSharpen += SharpenHandler;
        }

        protected override void UnsubscribeEvents(GrindstoneStageManager p_stageManager)
        {
            p_stageManager.OnSharpen -= SharpenHandler;
        }

        public override string GetObjectiveText()
        {
            // Only the scheme name fills the localized template, since there is no progress to
            // show.
            return string.Format(LocalizationManager.GetLocalizedText("Quests", _key), _scheme.Data.Name);
        }

        private void SharpenHandler(ToolItem p_toolItem)
        {
            // Matches by ID, comparing the tool's Uint1 component with the scheme's ElementID
            // value. Sharpening any other tool is ignored.
            if (p_toolItem.ID.Uint1 != _scheme.ElementID.Value)
            {
                return;
            }

            // Publishes process only, with no separate progress update, because a single
            // sharpening completes the objective.
            PublishOnProcess();
        }

        #region Save
        /// <summary>
        /// Returning null registers no save data for this node.
        /// </summary>
        protected override string SaveRegisterGuid() { return null; }
        #endregion
    }
}
