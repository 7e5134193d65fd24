/*
 * Lets designers configure the cooking panel's eight Wwise sound events on an asset, and turns
 * that asset into a live panel. When CreatePanelController is called, the serialized events are
 * packed into a CookingUiPanelSFXCollection. That collection goes, together with the base data
 * passed by reference, into a new CookingUiPanel. The fuel button and the process slots look up
 * their sounds through that collection.
 */
using ElleLia.Core.UI.Data;
using ElleLia.Core.UI.Logic;
using ElleLia.Services.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Data;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Production.Cooking.Data;
using ElleLia.VF.Production.Cooking.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Production.Cooking.Presentation
{
    [CreateAssetMenu(menuName = "UI/Production/Cooking/Cooking Panel Scheme")]
    public class CookingUiPanelSchemeSO : PanelControllerSchemeSO
    {
        [SerializeField]
        private AK.Wwise.Event _craftButtonSFX;
        [SerializeField]
        private AK.Wwise.Event _selectButtonSFX;
        [SerializeField]
        private AK.Wwise.Event _confirmButtonSFX;
        [SerializeField]
        private AK.Wwise.Event _changeValueButtonSFX;
        [SerializeField]
        private AK.Wwise.Event _cancelButtonSFX;
        [SerializeField]
        private AK.Wwise.Event _fuelButtonSFX;
        [SerializeField]
        private AK.Wwise.Event _fuelRemoveButtonSFX;
        [SerializeField]
        private AK.Wwise.Event _slotButtonSFX;
        


        /// <summary>
        /// Builds a fresh collection on every call, so each panel gets its own holder, though the
        /// events inside are the same references the asset holds.
        /// </summary>
        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
        {
            // The arguments are positional and all share one type, so this order must match the
            // constructor's parameter order or a button would play another button's sound.
            CookingUiPanelSFXCollection sfxCollection = new CookingUiPanelSFXCollection(_craftButtonSFX, 
                _selectButtonSFX, _confirmButtonSFX, _changeValueButtonSFX, _cancelButtonSFX, _fuelButtonSFX, 
                _fuelRemoveButtonSFX, _slotButtonSFX);
            return new CookingUiPanel(ref p_baseData, sfxCollection);
        }
    }

    /// <summary>
    /// Plain holder: the constructor copies each event into the field of the same name, and
    /// consumers read the fields directly at the moment they post a sound.
    /// </summary>
    public class CookingUiPanelSFXCollection
    {
        public AK.Wwise.Event CraftButtonSFX;
        public AK.Wwise.Event SelectButtonSFX;
        public AK.Wwise.Event ConfirmButtonSFX;
        public AK.Wwise.Event ChangeValueButtonSFX;
        public AK.Wwise.Event CancelButtonSFX;
        public AK.Wwise.Event FuelButtonSFX;
        public AK.Wwise.Event FuelRemoveButtonSFX;
        public AK.Wwise.Event SlotButtonSFX;
        


        public CookingUiPanelSFXCollection(AK.Wwise.Event p_craftButtonSFX, AK.Wwise.Event p_selectButtonSFX,
            AK.Wwise.Event p_confirmButtonSFX, AK.Wwise.Event p_changeValueButtonSFX, AK.Wwise.Event p_cancelButtonSFX, 
            AK.Wwise.Event p_fuelButtonSFX, AK.Wwise.Event p_fuelRemoveButtonSFX, AK.Wwise.Event p_slotButtonSFX)
        {
            CraftButtonSFX = p_craftButtonSFX;
            SelectButtonSFX = p_selectButtonSFX;
            ConfirmButtonSFX = p_confirmButtonSFX;
            ChangeValueButtonSFX = p_changeValueButtonSFX;
            CancelButtonSFX = p_cancelButtonSFX;
            FuelButtonSFX = p_fuelButtonSFX;
            FuelRemoveButtonSFX = p_fuelRemoveButtonSFX;
            SlotButtonSFX = p_slotButtonSFX;
        }
    }
}
