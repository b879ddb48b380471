// Stand-in for Ninject (not served here): a small constructor-injection kernel with only the
// members this project calls (Bind<T>().To<TImpl>(), TryGet, GetAll, BeginBlock).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ninject.Syntax;

namespace Ninject
{
    // Maps service types to implementation types. An unbound concrete class is bound to itself.
    // Each resolution builds a new instance with the public constructor that has the most
    // parameters which can all be resolved.
    public class StandardKernel : IResolutionRoot, IDisposable
    {
        readonly Dictionary<Type, List<Type>> _bindings = new Dictionary<Type, List<Type>>();

        public BindingSyntax<T> Bind<T>()
        {
            return new BindingSyntax<T>(this);
        }

        internal void AddBinding(Type service, Type implementation)
        {
            if (!_bindings.ContainsKey(service))
            {
                _bindings[service] = new List<Type>();
            }
            _bindings[service].Add(implementation);
        }

        // A scope that resolves through this kernel and disposes, when disposed, the IDisposable
        // instances it built.
        public IResolutionRoot BeginBlock()
        {
            return new ActivationBlock(this);
        }

        public object TryGet(Type service)
        {
            return TryGet(service, null);
        }

        public IEnumerable<object> GetAll(Type service)
        {
            return GetAll(service, null);
        }

        public void Dispose()
        {
            // The kernel does not keep the instances it builds, so there is nothing to release.
        }

        internal object TryGet(Type service, List<IDisposable> created)
        {
            var target = Target(service);
            return target == null ? null : Build(target, created, new HashSet<Type>());
        }

        internal IEnumerable<object> GetAll(Type service, List<IDisposable> created)
        {
            List<Type> list;
            _bindings.TryGetValue(service, out list);
            return (list ?? new List<Type>()).Select(t => Build(t, created, new HashSet<Type>())).Where(o => o != null).ToList();
        }

        // The type to build for a service, or null when there is none.
        Type Target(Type service)
        {
            List<Type> list;
            if (_bindings.TryGetValue(service, out list))
            {
                return list[0];
            }
            return service.IsClass && !service.IsAbstract && !service.IsArray && !service.ContainsGenericParameters
                && service != typeof(string) ? service : null;
        }

        // The constructor to use for a type, or null when no constructor can be satisfied.
        // "building" holds the types being built further up, so a dependency cycle fails.
        ConstructorInfo Pick(Type type, HashSet<Type> building)
        {
            if (!building.Add(type))
            {
                return null;
            }
            var ctor = type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => Target(p.ParameterType) != null
                    && Pick(Target(p.ParameterType), building) != null));
            building.Remove(type);
            return ctor;
        }

        // Exceptions thrown by a constructor itself are not caught: they surface to the caller.
        object Build(Type type, List<IDisposable> created, HashSet<Type> building)
        {
            var ctor = Pick(type, building);
            if (ctor == null)
            {
                return null;
            }
            building.Add(type);
            var args = ctor.GetParameters().Select(p => Build(Target(p.ParameterType), created, building)).ToArray();
            building.Remove(type);

            var instance = ctor.Invoke(args);
            if (created != null && instance is IDisposable)
            {
                lock (created)
                {
                    created.Add((IDisposable)instance);
                }
            }
            return instance;
        }
    }

    internal sealed class ActivationBlock : IResolutionRoot, IDisposable
    {
        readonly StandardKernel _kernel;
        readonly List<IDisposable> _created = new List<IDisposable>();

        public ActivationBlock(StandardKernel kernel)
        {
            _kernel = kernel;
        }

        public object TryGet(Type service)
        {
            return _kernel.TryGet(service, _created);
        }

        public IEnumerable<object> GetAll(Type service)
        {
            return _kernel.GetAll(service, _created);
        }

        public void Dispose()
        {
            lock (_created)
            {
                for (var i = _created.Count - 1; i >= 0; i--)
                {
                    _created[i].Dispose();
                }
                _created.Clear();
            }
        }
    }
}

namespace Ninject.Syntax
{
    public interface IResolutionRoot
    {
        // An instance of the service, or null when it cannot be resolved.
        object TryGet(Type service);

        // One instance of each implementation bound to the service; empty when none is bound.
        IEnumerable<object> GetAll(Type service);
    }

    public class BindingSyntax<T>
    {
        readonly StandardKernel _kernel;

        internal BindingSyntax(StandardKernel kernel)
        {
            _kernel = kernel;
        }

        public void To<TImplementation>() where TImplementation : T
        {
            _kernel.AddBinding(typeof(T), typeof(TImplementation));
        }
    }
}

// The project imports these namespaces without using anything from them.
namespace Ninject.Modules
{
    internal class NamespacePlaceholder { }
}

namespace Ninject.Activation
{
    internal class NamespacePlaceholder { }
}
