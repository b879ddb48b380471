/*
 * Leaves the bundle collection unchanged, because RegisterBundles adds no bundles.
 */
using System.Web;
using System.Web.Optimization;

namespace ALSARA.Web
{
    public class BundleConfig
    {
        public static void RegisterBundles(BundleCollection bundles)
        {
            
        }
    }
}
