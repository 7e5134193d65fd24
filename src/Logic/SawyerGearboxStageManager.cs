/*
 * Lets the player cycle the sawyer station through its configured modes. Each process advances the
 * mode index with wrap-around, rotates the lever, switches which saw objects are active, plays the
 * switch sound and posts a notification that names the new output. While IsBlocked is set, a start
 * handler rejects the switch and notifies the player; the shelf stage clears the flag when it is
 * emptied. The mode index and the blocked flag go to register slots 0 and 1 on save. On load both
 * are restored, with the index clamped to the current mode count.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.Helpers;
using ElleLia.VF.Notification.Logic;
using ElleLia.VF.Production.Data;
using ElleLia.VF.Save.Logic;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;
namespace ElleLia.VF.Production.Logic
{
    public class SawyerGearboxStageManager : WorkStationStageManager, ISavableObjectManager
    {
        private readonly SawyerGearboxData _data;
        private readonly INotificationSceneManager _notificationsManager;
        private SawyerStationModeSO _currentMode;
        /// <summary>
        /// Index into Config.Modes.
        /// </summary>
        private int _currentModeIndex;
        internal bool IsBlocked { get; set; }
        public SawyerGearboxData Data => _data;
        public SawyerStationModeSO CurrentMode => _currentMode;
        public string SaveRegisterID => "b686d6c5-a5e8-450a-8568-668d9b24be23";
        public bool CanSaveObject => true;
        /// <summary>
        /// The name shown for the gearbox includes the name of the current mode's output scheme in
        /// parentheses.
        /// </summary>
        public override string InteractableName => base.InteractableName + " (" + ModeName + ")";
        private string ModeName => _currentMode.OutputScheme.Data.Name;

        public SawyerGearboxStageManager(IObjectContainer p_container, WorkStationStageData p_stageData, SawyerGearboxData p_data) : base(p_container, p_data.Config, p_stageData)
        {
            _data = p_data;
            // _currentModeIndex is still 0 here, so the first configured mode is active until a
            // process or Load changes it.
            _currentMode = _data.Config.Modes[_currentModeIndex];
            _notificationsManager = Container.Scene.GetElement<INotificationSceneManager>();
            UpdateLeverRotation();
        }

        protected override void OnInitialized()
        {
            OnStarting += (WorkStationStartingParameters p_parameters) =>
            {
                // Returning false rejects the start; the player gets a notification instead of a
                // mode change.
                if(IsBlocked)
                {
                    PrintCannotChangeModeNotification();
                    return false;
                }
                return true;
            };
        }

        protected override void OnProcess()
        {
            int lastModeIndex = _currentModeIndex;
            // Wrap-around: with 3 modes, index 2 becomes 0.
            _currentModeIndex = ++_currentModeIndex % _data.Config.Modes.Length;
            UpdateLeverRotation();
            // The previous index is passed so the old mode's saws can be switched off before the
            // new mode's saws are switched on.
            UpdateSaws(lastModeIndex);
            _audioManager.Post(_data.SwitchSfx, Container.GameObject);
            // _currentMode changes after the lever and saws have moved but before the
            // notification, which reads it for its text and icon.
            _currentMode = _data.Config.Modes[_currentModeIndex];
            ExitProcess();
            PrintChangedModeNotification();
        }

        private void UpdateLeverRotation()
        {
            float rangeSum = Mathf.Abs(_data.LeverRotationRange.x) + Mathf.Abs(_data.LeverRotationRange.y);
            // Spreads the modes evenly across the lever range. With a range of (-30, 30) and 3
            // modes, the step is 60 / 2 = 30, giving angles -30, 0 and 30 for indices 0, 1 and 2.
            float yAngle = _data.LeverRotationRange.x + rangeSum / (_data.Config.Modes.Length - 1) * _currentModeIndex;
            // Only Y is replaced; the lever's current local X and Z angles are kept.
            Vector3 angles = _data.LeversTransform.localRotation.eulerAngles;
            angles.y = yAngle;
            _data.LeversTransform.localRotation = Quaternion.Euler(angles);
        }

        private void UpdateSaws(int p_lastIndex)
        {
            // SawsReferences is indexed by mode index, so it needs one entry per mode.
            foreach(var item in _data.SawsReferences[p_lastIndex].SawObjects)
            {
                item.SetActive(false);
            }
            foreach(var item in _data.SawsReferences[_currentModeIndex].SawObjects)
            {
                item.SetActive(true);
            }
        }

        private void PrintChangedModeNotification()
        {
            // The configured text is a format string, and {0} receives the name of the new mode's
            // output resource type.
            string text = string.Format(_data.Config.ChangedModeNotification, _currentMode.OutputResourceType.Name);
            _notificationsManager.Print(new DefaultNotification(text, _currentMode.OutputResourceType.Icon));
        }

        private void PrintCannotChangeModeNotification()
        {
            string text = _data.Config.CannotChangeModeNotification;
            _notificationsManager.Print(new DefaultNotification(text));
        }

        public void Save(ISaveRegisterController p_register)
        {
            // Slot 0 holds the mode index and slot 1 the blocked flag; Load reads the same slots.
            p_register.SetValue<int>(0, _currentModeIndex);
            p_register.SetValue<bool>(1, IsBlocked);
        }

        public void Load(ILoadRegisterController p_register)
        {
            // Kept so that UpdateSaws can switch off the saws of the mode that was active before
            // loading.
            int lastModeIndex = _currentModeIndex;
            _currentModeIndex = p_register.GetValue<int>(0);
            IsBlocked = p_register.GetValue<bool>(1);
            // A saved index past the end is clamped: a saved 4 with 3 modes loads as 2.
            _currentModeIndex = Mathf.Min(_currentModeIndex, _data.Config.Modes.Length - 1);
            _currentMode = _data.Config.Modes[_currentModeIndex];
            UpdateSaws(lastModeIndex);
            UpdateLeverRotation();
        }
    }
}
