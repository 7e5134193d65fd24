using ElleLia.Core.Architecture.Data;

namespace ElleLia.Core.Architecture.Logic
{
    /// <summary>A manager living in a container: it registers itself there when constructed.</summary>
    public abstract class LogicManager<TContainer> : ILogicManager<TContainer> where TContainer : IContainer
    {
        public TContainer Container { get; }

        protected LogicManager(TContainer p_container)
        {
            Container = p_container;
            Container.AddElement(this);
        }
    }
}
