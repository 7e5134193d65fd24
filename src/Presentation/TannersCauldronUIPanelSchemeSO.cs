/*
 * Scriptable asset, created from the editor's asset menu, that builds the tanners cauldron panel
 * controller and gives it the sound events set in the inspector.
 */
using ElleLia.Core.UI.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Presentation
{
    [CreateAssetMenu(menuName = "UI/Gameplay/Production/Tanners Cauldron Controller Scheme")]
    public class TannersCauldronUIPanelSchemeSO : PanelControllerSchemeSO
    {
        #region FIELDS: SERIALIZED

        [SerializeField] private TannersCauldronUISFXCollection _sfxCollection;
        
        #endregion

        #region PROPERTIES: PUBLIC
        /// <summary>
        /// Each call constructs a new controller, passing the base data by reference together with
        /// the asset's sound collection.
        /// </summary>
        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
        {
            return new TannersCauldronUiPanelController(ref p_baseData,
                _sfxCollection);
        }
        #endregion
    }
    
    /// <summary>
    /// Marked serializable so its sound events show up and are saved as part of the asset above.
    /// </summary>
    [System.Serializable]
    public class TannersCauldronUISFXCollection
    {
        public AK.Wwise.Event TakeFuelButtonSFX;
        public AK.Wwise.Event SelectButtonSFX;
        public AK.Wwise.Event ConfirmButtonSFX;
        public AK.Wwise.Event CancelButtonSFX;
        public AK.Wwise.Event ChangeValueButtonSFX;
        public AK.Wwise.Event UseResourceButtonSFX;
    }
}
