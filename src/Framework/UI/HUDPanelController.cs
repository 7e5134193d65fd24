/*
 * Panel logic with no behaviour beyond the PanelController base, plus the scheme asset that
 * UiSceneManager asks to build the controller for a view.
 */
using ElleLia.Core.UI.Logic;
using UnityEngine;

namespace ElleLia.VF.UI.Presentation
{
    /// <summary>The in-game HUD; the station panels hide it while they are open.</summary>
    public class HUDPanelController : PanelController
    {
        public HUDPanelController(ref PanelControllerBaseData p_baseData) : base(ref p_baseData)
        {
        }
    }

    [CreateAssetMenu(menuName = "UI/HUD Panel Controller Scheme")]
    public class HUDPanelControllerSchemeSO : PanelControllerSchemeSO
    {
        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
        {
            // Each call builds a separate controller for the view it is given.
            return new HUDPanelController(ref p_baseData);
        }
    }
}
