/*
 * A menu-creatable asset that, when CreatePanelController is called, builds a
 * WorkbenchRightUIController from the given base panel data.
 */
using ElleLia.Core.UI.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Workbench.Presentation
{
    [CreateAssetMenu(menuName = "UI/Gameplay/Production/Workbench/Workbench Right Panel Controller Scheme", fileName = "Workbench_Right_Controller_Scheme")]
    public class WorkbenchRightUIControllerSchemeSO : PanelControllerSchemeSO
    {
        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
        {
            return new WorkbenchRightUIController(ref p_baseData);
        }
    }
}
