/*
 * Maps the MVC path home to Home's Index action and tells routing to ignore .axd handler requests.
 */
using System.Web.Mvc;
using System.Web.Routing;

namespace ALSARA.Web
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.MapRoute("home", "home", new { controller = "Home", action = "Index" });

            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
        }
    }
}
