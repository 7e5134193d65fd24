/*
 * Creates a ForgeStageBarManager for the container this installer belongs to.
 */
using ElleLia.Core.Architecture.Logic;

namespace ElleLia.VF.Production.Forge.Logic
{
    public class ForgeStageBarInstaller : ObjectContainerInstaller
    {
        public override void Install()
        {
            new ForgeStageBarManager(Container);
        }
    }
}
