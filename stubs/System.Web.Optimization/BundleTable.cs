// Stand-in for System.Web.Optimization (not served here): the bundle table the project hands to
// BundleConfig.RegisterBundles, which adds nothing to it.
using System.Collections.Generic;

namespace System.Web.Optimization
{
    public class BundleCollection : List<object>
    {
    }

    public static class BundleTable
    {
        static readonly BundleCollection bundles = new BundleCollection();

        public static BundleCollection Bundles
        {
            get { return bundles; }
        }
    }
}
