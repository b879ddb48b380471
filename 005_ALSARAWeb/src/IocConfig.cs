/*
 * Connects Web API to Ninject. RegisterIoc binds IDMDBUow to ALSARAUow and installs the resolver,
 * so controller constructors receive a unit of work. NinjectDependencyScope wraps a resolution
 * root: it resolves a single service with TryGet and a list with GetAll. After Dispose, both calls
 * throw.
 */
using ALSARA.Data;
using ALSARA.Data.Contracts;
using System.Web.Http;
using Ninject;
using Ninject.Modules;
using Ninject.Syntax;
using System;
using System.Collections.Generic;
using System.Web.Http.Dependencies;

namespace ALSARA.Web
{
    public class IocConfig
    {
        public static void RegisterIoc(HttpConfiguration config)
        {
            var kernel = new StandardKernel();
            // Ninject's default transient scope gives every resolution a new ALSARAUow.
            kernel.Bind<IDMDBUow>().To<ALSARAUow>();

            //Set webapi configuration to use Ninject
            config.DependencyResolver = new NinjectDependencyResolver(kernel);
        }
    }

    public class NinjectDependencyScope : IDependencyScope
    {
        IResolutionRoot resolver;

        internal NinjectDependencyScope(IResolutionRoot resolver)
        {
            this.resolver = resolver;
        }

        public void Dispose()
        {
            // The root is disposed only if it implements IDisposable. It is then set to null so
            // that later calls throw ObjectDisposedException.
            IDisposable disposable = resolver as IDisposable;
            if (disposable != null)
                disposable.Dispose();

            resolver = null;
        }

        public object GetService(Type serviceType)
        {
            if (resolver == null)
                throw new ObjectDisposedException("this", "This scope has already been disposed");

            // TryGet gives null for types it cannot resolve, and Web API then falls back to its
            // own creation of that type.
            return resolver.TryGet(serviceType);
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            if (resolver == null)
                throw new ObjectDisposedException("this", "This scope has already been disposed");

            return resolver.GetAll(serviceType);
        }
    }
}
