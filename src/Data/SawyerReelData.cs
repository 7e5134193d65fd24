/*
 * Serializable data for the sawyer reel: a stage config plus two localized notification messages.
 */
using System;
using ElleLia.VF.Settlement.Data;
using UnityEngine;
using UnityEngine.Localization;

namespace ElleLia.VF.Production.Data
{
    [Serializable]
    public class SawyerReelData
    {
        [SerializeField] private WorkStationStageConfigSO _config;
        
        [SerializeField] private LocalizedString _invalidModeNotification;
        [SerializeField] private LocalizedString _shelfIsNotEmptyNotification;

        public WorkStationStageConfigSO Config => _config;
        /// <summary>
        /// Both text properties call GetLocalizedString on every read, returning the text for the
        /// active locale.
        /// </summary>
        public string InvalidModeNotificationText => _invalidModeNotification.GetLocalizedString();
        public string ShelfIsNotEmptyNotificationText => _shelfIsNotEmptyNotification.GetLocalizedString();
    }
}
