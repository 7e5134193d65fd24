/*
 * Production manager for AI containers; it adds nothing to the base behaviour.
 */
using ElleLia.Core.Architecture.Data;

namespace ElleLia.VF.Production.Logic
{
    public class ProductionAiManager : ProductionObjectManager
    {
        public ProductionAiManager(IObjectContainer p_container) : base(p_container)
        {

        }
    }
}
