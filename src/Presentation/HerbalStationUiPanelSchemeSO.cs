/*
 * A ScriptableObject asset, created from the menu path shown, that holds three Wwise events for
 * the herbal station panel's craft, select and slot buttons. When a panel controller is requested,
 * it bundles those events into an SFX collection and passes it, with the base data, to a new
 * HerbalStationUiPanelController.
 */
using ElleLia.Core.UI.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Presentation
{
    [CreateAssetMenu(menuName = "UI/Gameplay/Production/Herbalism/Herbal Station")]
    public class HerbalStationUiPanelSchemeSO : PanelControllerSchemeSO
    {
        [SerializeField] private AK.Wwise.Event _craftButtonSFX;
        [SerializeField] private AK.Wwise.Event _selectButtonSFX;
        [SerializeField] private AK.Wwise.Event _slotButtonSFX;

        /// <summary>
        /// The base data is passed on by ref, so the controller's constructor receives the caller's
        /// own struct.
        /// </summary>
        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData) {
            var t_sfxCollection = new HerbalStationUiPanelSFXCollection(_craftButtonSFX, _selectButtonSFX, _slotButtonSFX);
            return new HerbalStationUiPanelController( ref p_baseData, t_sfxCollection);
        }
    }

    /// <summary>
    /// A plain holder that carries the asset's three events into the controller.
    /// </summary>
    public class HerbalStationUiPanelSFXCollection
    {
        public AK.Wwise.Event CraftButtonSFX;
        public AK.Wwise.Event SelectButtonSFX;
        public AK.Wwise.Event SlotButtonSFX;

        public HerbalStationUiPanelSFXCollection(AK.Wwise.Event p_craftButtonSFX, AK.Wwise.Event p_selectButtonSFX, AK.Wwise.Event p_slotButtonSFX)
        {
            CraftButtonSFX = p_craftButtonSFX;
            SelectButtonSFX = p_selectButtonSFX;
            SlotButtonSFX = p_slotButtonSFX;
        }
    }
}
