/*
 * Creates a ProductionPlayerManager for this installer's container; the instance is not kept here.
 */
using ElleLia.Core.Architecture.Logic;

namespace ElleLia.VF.Production.Logic
{
    public class ProductionPlayerInstaller : ObjectContainerInstaller
    {
        public override void Install()
        {
            new ProductionPlayerManager(Container);
        }
    }
}
