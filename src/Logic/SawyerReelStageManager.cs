/*
 * Starts the sawyer belt from the reel. On initialization it finds the station's shelf, gearbox
 * and belt stages and subscribes to the belt's stop. A start is accepted only when the shelf is
 * empty, the belt holds a large resource that the current gearbox mode accepts, and the belt is
 * not already running. The first two failures show a notification. Processing starts the belt, and
 * the stage exits only when the belt reports that it has stopped.
 */
using ElleLia.Helpers;
using ElleLia.VF.Notification.Logic;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;
using ElleLia.Core.Architecture.Data;
using UnityEngine.Localization.SmartFormat.Extensions;
namespace ElleLia.VF.Production.Logic
{
    public class SawyerReelStageManager : WorkStationStageManager
    {
        private readonly SawyerReelData _data;
        private readonly INotificationSceneManager _notificationsManager;
        private SawyerBeltStageManager _beltManager;
        private SawyerGearboxStageManager _gearboxManager;
        private SawyerShelfStageManager _shelfManager;

        public SawyerReelStageManager(IObjectContainer p_container, WorkStationStageData p_stageData, SawyerReelData p_data) : base(p_container, p_data.Config, p_stageData)
        {
            _data = p_data;
            _notificationsManager = Container.Scene.GetElement<INotificationSceneManager>();
        }

        protected override void OnInitialized()
        {
            _shelfManager = Station.GetStage<SawyerShelfStageManager>();
            _gearboxManager = Station.GetStage<SawyerGearboxStageManager>();
            _beltManager = Station.GetStage<SawyerBeltStageManager>();
            _beltManager.OnStopped += BeltStoppedHandler;
            OnStarting += (WorkStationStartingParameters p_parameters) =>
            {
                // Checked first, so a full shelf is reported even when the belt is empty or
                // running.
                if(_shelfManager.Amount > 0)
                {
                    PrintShelfIsNotEmptyNotification();
                    return false;
                }
                // The mode is checked only when a resource is loaded; an empty belt falls through
                // and is rejected below without a notification.
                if(_beltManager.HasLargeResource && !CheckBeltAndGearboxMode())
                {
                    PrintInvalidModeNotification();
                    return false;
                }
                // Rejects the start without feedback when the belt is already running or holds
                // nothing.
                return !_beltManager.IsProcessing && _beltManager.HasLargeResource;
            };
        }

        protected override void OnProcess()
        {
            // The process stays open after this call; BeltStoppedHandler ends it.
            _beltManager.Start();
        }

        private void BeltStoppedHandler(SawyerBeltStageManager p_beltManager)
        {
            ExitProcess();
        }

        private bool CheckBeltAndGearboxMode()
        {
            if(!_beltManager.HasLargeResource)
            {
                return false;
            }
            // The current gearbox mode decides whether it accepts the input type of the resource
            // on the belt.
            return _gearboxManager.CurrentMode.CheckInputType(_beltManager.InputType);
        }

        private void PrintInvalidModeNotification()
        {
            _notificationsManager.Print(new DefaultNotification(_data.InvalidModeNotificationText));
        }

        private void PrintShelfIsNotEmptyNotification()
        {
            _notificationsManager.Print(new DefaultNotification(_data.ShelfIsNotEmptyNotificationText));
        }
    }
}
