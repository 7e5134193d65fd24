/*
 * Creatable stage config asset for the sawyer gearbox, listing the selectable modes and two
 * localized notification texts.
 */
using ElleLia.VF.Settlement.Data;
using UnityEngine;
using UnityEngine.Localization;

namespace ElleLia.VF.Production.Data
{
    [CreateAssetMenu(menuName = "Configs/Production/Sawyer/Sawyer Gearbox Stage Config",
                     fileName  = "Sawyer_Gearbox_Stage_Config")]
    public class SawyerGearboxStageConfigSO : WorkStationStageConfigSO
    {
        [SerializeField] private SawyerStationModeSO[] _modes;
        
        [SerializeField] private LocalizedString _changedModeNotification;
        [SerializeField] private LocalizedString _cannotChangedModeNotification;

        public SawyerStationModeSO[] Modes => _modes;
        /// <summary>
        /// Each read resolves the localized string synchronously for the current locale, so callers
        /// get plain text rather than a LocalizedString.
        /// </summary>
        public string ChangedModeNotification => _changedModeNotification.GetLocalizedString();
        public string CannotChangeModeNotification => _cannotChangedModeNotification.GetLocalizedString();
    }
}
