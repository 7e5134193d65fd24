/*
 * A serializable set of Wwise events for the smelting UI buttons. The panels post these events on
 * the camera's game object and skip any that are null.
 */
using System;
using AK.Wwise;
using UnityEngine;

namespace ElleLia.VF.Production.Presentation
{
    [Serializable]
    public class SmeltingUISFXCollection
    {
        public AK.Wwise.Event ConfirmButtonSFX;
        public AK.Wwise.Event CancelButtonSFX;
        public AK.Wwise.Event SlotButtonSFX;
        public AK.Wwise.Event FuelSelectButtonSFX;
        public AK.Wwise.Event ChangeAmountButtonSFX;
        public AK.Wwise.Event SmeltingButtonSFX;
        public AK.Wwise.Event SchemeButtonSFX;
        public AK.Wwise.Event SortButtonSFX;
    }
}
