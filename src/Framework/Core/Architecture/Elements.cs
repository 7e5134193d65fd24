namespace ElleLia.Core.Architecture.Data
{
    /// <summary>Runs once after all installers of its container ran.</summary>
    public interface IInitializeElement
    {
        void InitializeElement();
    }

    /// <summary>Runs every frame.</summary>
    public interface ITickElement
    {
        void TickElement();
    }

    /// <summary>Runs when its container is torn down.</summary>
    public interface IDisposeElement
    {
        void DisposeElement();
    }

    public interface ILogicManager<out TContainer> where TContainer : IContainer
    {
        TContainer Container { get; }
    }
}
