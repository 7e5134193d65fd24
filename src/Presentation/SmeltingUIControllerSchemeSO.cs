/*
 * An asset type, creatable from the Create menu, whose CreatePanelController builds a new
 * SmeltingUIController from the given base data and the sound collection set on this asset.
 */
using ElleLia.Core.UI.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Presentation
{
    [CreateAssetMenu(menuName = "UI/Gameplay/Production/Smelter/Smelting Controller Scheme", fileName = "Smelting_Controller_Scheme")]
    public class SmeltingUIControllerSchemeSO : PanelControllerSchemeSO
    {
        [SerializeField]
        private SmeltingUISFXCollection _sfxCollection;
        
        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
        {
            return new SmeltingUIController(ref p_baseData, _sfxCollection);
        }
    }
}
