/*
 * Groups the Wwise events for the anvil UI's craft, scheme and category toggle buttons.
 */
using System;
using AK.Wwise;

namespace ElleLia.VF.Production.Presentation
{
    [Serializable]
    public class AnvilUISFXCollection
    {
        public AK.Wwise.Event CraftButtonSFX;
        public AK.Wwise.Event SchemeButtonSFX;
        public AK.Wwise.Event CategoryToggleButtonSFX;
    }
}
