using Ninject;
using System.Web.Http.Dependencies;

namespace ALSARA.Web
{
    /// <summary>
    /// Web API's resolver over the Ninject kernel; each request gets its own scope.
    /// </summary>
    public class NinjectDependencyResolver : NinjectDependencyScope, IDependencyResolver
    {
        StandardKernel kernel;

        public NinjectDependencyResolver(StandardKernel kernel)
            : base(kernel)
        {
            this.kernel = kernel;
        }

        public IDependencyScope BeginScope()
        {
            return new NinjectDependencyScope(kernel.BeginBlock());
        }
    }
}
