/*
 * Material slot of a summary row: it sets its icon and shows the required count, such as "4", as
 * text.
 */
namespace ElleLia.VF.Production.Workbench.Presentation
{
    using UnityEngine;
    using TMPro;
    using Production.Presentation;

    internal class WorkbenchUiSummarySchemeMaterial : SummarySchemeMaterialController
    {
        internal void UpdateValues(Sprite p_icon, int p_amount, int p_maxAmount)
        {
            _icon.sprite = p_icon;   

            _amount.text = $"{p_maxAmount}";
        }
    }
}
