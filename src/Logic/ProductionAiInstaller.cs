/*
 * Creates a ProductionAiManager for this installer's container; the instance is not kept here.
 */
using ElleLia.Core.Architecture.Logic;

namespace ElleLia.VF.Production.Logic
{
    public class ProductionAiInstaller : ObjectContainerInstaller
    {
        public override void Install()
        {
            new ProductionAiManager(Container);
        }
    }
}
