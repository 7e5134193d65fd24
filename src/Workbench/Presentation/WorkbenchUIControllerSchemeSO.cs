/*
 * Panel scheme asset that builds the workbench panel controller. It hands over the base panel data
 * by reference, together with the serialized cost label and the workbench sound events.
 */
namespace ElleLia.VF.Production.Workbench.Presentation
{
    using UnityEngine;
    using UnityEngine.Localization;

    using Core.UI.Logic;
    using Core.UI.Data;
	
    [CreateAssetMenu(
        menuName  = "UI/Gameplay/Production/Production Panel Controller Scheme", 
        fileName = "Production_Controller_Scheme")]
    public class WorkbenchUIControllerSchemeSO : PanelControllerSchemeSO
    {
        [SerializeField] private LocalizedString _costLabel;
        [SerializeField] private WorkbenchUISFXCollection _sfxCollection;

        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
        {
            return new WorkbenchUIController(ref p_baseData, _costLabel, _sfxCollection);
        }
    }
}
