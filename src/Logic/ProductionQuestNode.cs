/*
 * Follows the player's current workstation stage of type TStageManager and keeps a derived quest
 * subscribed to that stage's events. The subscription lasts while the player uses the stage, and
 * after the player leaves it for as long as it is still processing. _activeStage is the stage in
 * use, and _activeStages holds stages that were left while still processing. Entering a stage
 * subscribes once, leaving it unsubscribes unless it is processing, and disabling the quest
 * unsubscribes every stage. After a load, each scene stage not already tracked is entered and left
 * once, so processing stages end up subscribed.
 */
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Quests.Logic;
using ElleLia.VF.Save.Logic;
using ElleLia.VF.Settlement.Logic;

namespace ElleLia.VF.Production.Logic
{
    public abstract class ProductionQuestNode<TStageManager> : QuestNode where TStageManager : class, IWorkStationStageManager
    {
        protected IWorkStationUserPlayerManager _userManager;
        
        /// <summary>
        /// Stages left while still processing, which stay subscribed until they stop processing or
        /// the quest is disabled.
        /// </summary>
        protected List<TStageManager> _activeStages = new List<TStageManager>();
        private TStageManager _activeStage;
        
        protected override void OnInitialize(IObjectContainer p_playerContainer)
        {
            _userManager = PlayerContainer.GetElement<IWorkStationUserPlayerManager>(true);
        }

        protected override void OnEnabled(IObjectContainer p_playerContainer)
        {
            Log("Quest::OnActivate");
            _userManager.OnStageChanged += StageChangedHandler;
            PlayerContainer.Scene.Project.GetElement<ISaveProjectManager>().OnPostGameplayLoad += PostGameplayLoadHandler;
            // Handles the current stage at once, so a quest enabled while the player already
            // stands at a stage subscribes immediately.
            StageChangedHandler(_userManager.Stage);
        }

        protected override void OnDisabled(IObjectContainer p_playerContainer)
        {
            Log("Quest::OnDeactivate");
            _userManager.OnStageChanged -= StageChangedHandler;
            PlayerContainer.Scene.Project.GetElement<ISaveProjectManager>().OnPostGameplayLoad -= PostGameplayLoadHandler;
            // A stage in use but not yet left is not in the list, so it is unsubscribed here on
            // its own. This avoids unsubscribing it twice.
            if (_activeStage != null && !_activeStages.Contains(_activeStage))
            {
                UnsubscribeEvents(_activeStage);
            }
            foreach (var stage in _activeStages)
            {
                Log("Quest::UnsubscribeEvents");
                UnsubscribeEvents(stage);
            }
            _activeStages.Clear();
            _activeStage = null;
        }

        private void StageChangedHandler(IWorkStationStageManager p_stageInterface)
        {
            // Null means the player left the stage. It only matters when a stage was being
            // followed.
            if (p_stageInterface == null && _activeStage != null)
            {
                OnStageNulled();
                _activeStage = null;
                return;
            }

            // A stage of another type is ignored and leaves _activeStage as it was.
            if (p_stageInterface is not TStageManager stage)
                return;

            _activeStage = stage;
            OnStageChanged();
        }

        // A loaded game: each stage is followed again as if the player had just left it (processing ones stay followed).
        private void PostGameplayLoadHandler()
        {
            foreach (var stage in PlayerContainer.Scene.GetElement<IWorkStationsSceneManager>().GetStages<TStageManager>())
            {
                if (_activeStages.Contains(stage))
                    continue;

                _activeStage = stage;
                OnStageChanged();
                OnStageNulled();
                _activeStage = null;
            }
        }

        private void OnStageChanged()
        {
            Log($"Quest::OnStageChanged({_activeStages.Contains(_activeStage)})");
            // A tracked stage kept its subscription when it was left, so subscribing again would
            // double the handlers.
            if(_activeStages.Contains(_activeStage))
                return;

            Log("Quest::SubscribeEvents");
            SubscribeEvents(_activeStage);
        }

        private void OnStageNulled()
        {
            Log("Quest::OnStageNulled");
            // A processing stage is added to the list once and stays subscribed. An idle stage is
            // unsubscribed and dropped from the list.
            if (_activeStage.IsProcessing)
            {
                if (!_activeStages.Contains(_activeStage))
                    _activeStages.Add(_activeStage);
            }
            else
            {
                Log("Quest::UnsubscribeEvents");
                UnsubscribeEvents(_activeStage);
                _activeStages.Remove(_activeStage);
            }
        }

        /// <summary>
        /// Hooks for derived quests. Each stage gets one subscribe call, matched by one unsubscribe
        /// when it is dropped or the quest is disabled.
        /// </summary>
        protected virtual void SubscribeEvents(TStageManager p_stageManager)
        {
            
        }

        protected virtual void UnsubscribeEvents(TStageManager p_stageManager)
        {
            
        }

        protected override string SaveRegisterGuid()
        {
            return null;
        }

        protected void Log(string p_text)
        {
        }
    }
}
