/*
 * Panel controller scheme asset for the anvil UI; it creates an AnvilUIController and hands it the
 * sound effect collection configured on this asset.
 */
using ElleLia.Core.UI.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Presentation
{
    [CreateAssetMenu(menuName = "UI/Gameplay/Production/Anvil/Anvil Controller Scheme", fileName = "Anvil_Controller_Scheme")]
    public class AnvilUIControllerSchemeSO : PanelControllerSchemeSO
    {
        [SerializeField] private AnvilUISFXCollection _sfxCollection;
        
        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
        {
            return new AnvilUIController(ref p_baseData, _sfxCollection);
        }
    }
}
