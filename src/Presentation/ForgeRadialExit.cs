/*
 * Radial entry that acts as an exit tab: ExitTab is always true, it links to no group, and its
 * ItemStack stays null.
 */
using ElleLia.VF.Construction.Presentation;
using UnityEngine;

namespace ElleLia.VF.Production.Presentation
{
    internal class ForgeRadialExit : ForgeRadialElement, IConstructionUITab
    {
        public ConstructionUIGroupSO RelatedGroup => null;

        public bool ExitTab => true;

        public ForgeRadialExit(string p_name, Sprite p_icon) : base(p_name, p_icon)
        {
        }
    }
}
