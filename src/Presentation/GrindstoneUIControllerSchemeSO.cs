/*
 * Asset type, creatable from the editor's asset menu, that serves as the factory for the
 * grindstone panel controller.
 */
using ElleLia.Core.UI.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Presentation
{
    [CreateAssetMenu(menuName = "UI/Gameplay/Production/Grindstone/Grindstone Controller Scheme", fileName = "Grindstone_Controller_Scheme")]
    public class GrindstoneUIControllerSchemeSO : PanelControllerSchemeSO
    {
        /// <summary>
        /// Passes the base data by reference straight to a new GrindstoneUIController.
        /// </summary>
        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
        {
            return new GrindstoneUIController(ref p_baseData);
        }
    }
}
