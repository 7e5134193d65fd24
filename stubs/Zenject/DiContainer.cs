// Stand-in for Zenject's DiContainer (the package is not rebuilt): bindings, Resolve and constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zenject
{
    public class DiContainer
    {
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();
        private readonly HashSet<Type> _resolving = new HashSet<Type>();

        public ConcreteIdBinderGeneric<TContract> Bind<TContract>()
        {
            var binding = new Binding(typeof(TContract));
            _bindings.Add(binding);
            return new ConcreteIdBinderGeneric<TContract>(binding);
        }

        public T Resolve<T>()
        {
            if (TryResolve(typeof(T), out object instance))
            {
                return (T)instance;
            }
            throw new ZenjectException($"Unable to resolve '{typeof(T).Name}'.");
        }

        // Zenject builds the NonLazy bindings when the context starts; the host calls this after installing.
        public void ResolveRoots()
        {
            foreach (Binding binding in _bindings.Where(p_binding => p_binding.NonLazy).ToList())
            {
                Provide(binding);
            }
        }

        // The host's hook (Zenject injects the container into installers itself): runs an installer's bindings.
        public void Install(ScriptableObjectInstaller p_installer)
        {
            p_installer.Container = this;
            p_installer.InstallBindings();
        }

        private bool TryResolve(Type p_contract, out object p_instance)
        {
            if (p_contract == typeof(DiContainer))
            {
                p_instance = this;
                return true;
            }
            // Bindings match only on the exact contract type, so asking for a List<T> finds no
            // binding in this stub, whereas Zenject gives a list of every instance bound to T.
            Binding[] matches = _bindings.Where(p_binding => p_binding.Contract == p_contract).ToArray();
            if (matches.Length > 1)
            {
                throw new ZenjectException($"Found multiple matches when only one was expected for type '{p_contract.Name}'.");
            }
            p_instance = matches.Length == 1 ? Provide(matches[0]) : null;
            return matches.Length == 1;
        }

        private object Provide(Binding p_binding)
        {
            if (p_binding.HasInstance)
            {
                return p_binding.Instance;
            }
            Type concrete = p_binding.Concrete ?? p_binding.Contract;
            if (!p_binding.Single)
            {
                return Instantiate(concrete);
            }
            // AsSingle shares one instance per concrete type, whatever contract it is bound to.
            if (!_singletons.TryGetValue(concrete, out object instance))
            {
                instance = Instantiate(concrete);
                _singletons[concrete] = instance;
            }
            return instance;
        }

        // Constructor injection: the public constructor with the most parameters, each resolved from the container.
        private object Instantiate(Type p_concrete)
        {
            if (!_resolving.Add(p_concrete))
            {
                throw new ZenjectException($"Found circular dependency when creating type '{p_concrete.Name}'.");
            }
            try
            {
                ConstructorInfo constructor = p_concrete.GetConstructors().OrderByDescending(p_ctor => p_ctor.GetParameters().Length).FirstOrDefault()
                    ?? throw new ZenjectException($"Type '{p_concrete.Name}' has no public constructor.");
                object[] arguments = constructor.GetParameters().Select(ResolveParameter).ToArray();
                // Only constructor arguments are supplied: members marked [Inject] stay unset in
                // this stub, whereas Zenject also fills injected fields, properties and methods
                // after construction.
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException exception) when (exception.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                throw;
            }
            finally
            {
                _resolving.Remove(p_concrete);
            }
        }

        private object ResolveParameter(ParameterInfo p_parameter)
        {
            if (TryResolve(p_parameter.ParameterType, out object value))
            {
                return value;
            }
            if (p_parameter.HasDefaultValue)
            {
                return p_parameter.DefaultValue;
            }
            throw new ZenjectException($"Unable to resolve '{p_parameter.ParameterType.Name}' while building '{p_parameter.Member.DeclaringType?.Name}'.");
        }
    }

    internal sealed class Binding
    {
        public Binding(Type p_contract)
        {
            Contract = p_contract;
        }

        public Type Contract { get; }

        public Type Concrete { get; set; }

        public object Instance { get; set; }

        public bool HasInstance { get; set; }

        public bool Single { get; set; }

        public bool NonLazy { get; set; }
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string p_message) : base(p_message)
        {
        }
    }
}
