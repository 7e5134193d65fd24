/*
 * Wwise events for the workbench panel's buttons, serializable so they can be set in the
 * inspector.
 */
namespace ElleLia.VF.Production.Workbench.Presentation
{
    using System;
    using AK.Wwise;
    using Event = AK.Wwise.Event;

    [Serializable]
    public class WorkbenchUISFXCollection
    {
        public Event CraftButtonSFX;
        public Event SlotButtonSFX;
    }
}
