// Stand-in for Zenject's fluent binders (the package is not rebuilt): only the calls the modules chain.
namespace Zenject
{
    public class ConcreteIdBinderGeneric<TContract>
    {
        private readonly Binding _binding;

        internal ConcreteIdBinderGeneric(Binding p_binding)
        {
            _binding = p_binding;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder To<TConcrete>() where TConcrete : TContract
        {
            _binding.Concrete = typeof(TConcrete);
            return new ScopeConcreteIdArgConditionCopyNonLazyBinder(_binding);
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromInstance(TContract p_instance)
        {
            _binding.Instance = p_instance;
            _binding.HasInstance = true;
            return new ScopeConcreteIdArgConditionCopyNonLazyBinder(_binding);
        }
    }

    public class ScopeConcreteIdArgConditionCopyNonLazyBinder
    {
        private readonly Binding _binding;

        internal ScopeConcreteIdArgConditionCopyNonLazyBinder(Binding p_binding)
        {
            _binding = p_binding;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder AsSingle()
        {
            _binding.Single = true;
            return this;
        }

        public void NonLazy() => _binding.NonLazy = true;
    }
}
