/*
 * Counts finished crafts of one configured tanning rack scheme by listening to the rack's
 * OnCrafted event. Each matching craft updates listeners, and the node signals completion once the
 * count reaches the required amount. The counter is reset with the quest data and persisted in its
 * save register.
 */
using ElleLia.Core.Quests.Logic;
using ElleLia.Core.Save.Logic;

using ElleLia.VF.Production.Data;
using ElleLia.VF.Settlement.Data;

using UnityEngine;

namespace ElleLia.VF.Production.Logic
{
	[NodeGroup("Production")]
	public class TanningRackQuestNode : ProductionQuestNode<TanningRackStageManager>
	{
		[SerializeField]
		private TanningRackWorkstationItemSchemeSO _scheme;
		[SerializeField]
		private int _amount = 1;

		private int _counter;

		private static readonly string _key = "tanning_rack";
		#region Methods

		protected override void ResetData()
		{
			_counter = 0;
		}

		protected override void SubscribeEvents(TanningRackStageManager p_stageManager)
		{
			p_stageManager.OnCrafted += CraftedHandler;
		}

		protected override void UnsubscribeEvents(TanningRackStageManager p_stageManager)
		{
			p_stageManager.OnCrafted -= CraftedHandler;
		}

		public override string GetObjectiveText()
		{
			// Progress is capped at the target, so 5 crafts toward 3 show as 3 of 3.
			return string.Format(LocalizationManager.GetLocalizedText("Quests", _key), 
				_scheme.PeltScheme.Data.Name, 
				Mathf.Min(_amount, _counter), _amount);
		}

		private void CraftedHandler(WorkStationItemSchemeSO p_scheme)
        {
			if (_scheme != p_scheme)
				return;

			_counter++;
			PublishOnUpdate();
			// Fires again on every matching craft after the target is met.
			if (_counter >= _amount)
            {
				PublishOnProcess();
            }
		}

		#endregion

		#region ISavableObjectManager

		protected override string SaveRegisterGuid() => "b3178da7-9fbf-4b16-89ef-90e10b95af71";

		protected override void OnSave(ISaveRegisterController p_register)
		{
			p_register.SetValue(0, _counter, true);
		}

		protected override void OnLoad(ILoadRegisterController p_register)
		{
			_counter = p_register.GetValue<int>(0);
		}

		#endregion
	}
}
