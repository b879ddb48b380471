/*
 * Builds the Web API route table and makes JSON the default response format. Most templates end in
 * key and token segments that bind to the actions' key and token parameters. Routes are tried in
 * the order added, so an earlier template with the same segment count wins unless its constraints
 * fail.
 */
using System.Net.Http.Headers;
using System.Web.Http;
using System.Linq;

namespace ALSARA.Web
{
    public static class WebApiConfig
    {
        /// <summary>
        /// Route names used by the MapHttpRoute calls in Register.
        /// </summary>
        public static string ControllerOnly = "ApiControllerOnly";
        public static string ControllerOnlyNoAuth = "ApiControllerOnlyNoAuth";
        public static string ControllerAndId = "ApiControllerAndId";
        public static string ControllerAction = "ApiControllerAction";
        public static string ControllerActionId = "ApiControllerActionId";
        public static string ControllerAuth = "ApiControllerAuth";
        public static string ControllerTake = "ApiControllerTake";
        public static string ControllerTakeSkip = "ApiControllerTakeSkip";
        public static string ControllerAndEmpIdString = "ApiControllerAndEmpIdString";
        public static string ControllerAndReportIdString = "ApiControllerAndReportIdString";
        public static string VersionController = "ApiVersionController";
        

        public static void Register(HttpConfiguration config)
        {
            // Web API routes
            config.Routes.MapHttpRoute("TEST", "api2/{controller}");
            // The segment search is literal; text, take, skip, key and token then come from the
            // query string.
            config.Routes.MapHttpRoute("Search", "api/{controller}/search");
            // Matches any three segments after api, for example api/division/k/t, which binds key
            // and token for Get.
            config.Routes.MapHttpRoute(ControllerOnly, "api/{controller}/{key}/{token}");
            // Four segments with a numeric id, for example api/workorders/42/k/t, call Get(42,
            // key, token).
            config.Routes.MapHttpRoute(ControllerAndId, "api/{controller}/{id}/{key}/{token}", null, new { id = @"^\d+$" });
            // The constraint is anchored, so id must equal one of the listed words exactly.
            config.Routes.MapHttpRoute(ControllerAndEmpIdString, "api/{controller}/{id}/{key}/{token}", null, new { id = @"employees|level1|reports|filters|images" });
            // Other four-segment paths reach this route, and the third segment names the action,
            // for example api/auth/verify/k/t or api/images/add/k/t.
            config.Routes.MapHttpRoute(ControllerAction, "api/{controller}/{action}/{key}/{token}");
            // Five segments, where take and skip must both be digits.
            config.Routes.MapHttpRoute(ControllerTakeSkip, "api/{controller}/{take}/{skip}/{key}/{token}", null, new { take = @"^\d+$", skip = @"^\d+$" });
            // This route has the same segment count as the take/skip route, which is tried first;
            // api/x/a/5/k/t reaches here because a is not numeric.
            config.Routes.MapHttpRoute(ControllerActionId, "api/{controller}/{action}/{id}/{key}/{token}", null, new { id = @"^\d+$" });
            // Matches only when the user segment is exactly auth.
            config.Routes.MapHttpRoute(ControllerAuth, "api/{controller}/{user}", null, new { user = "auth" });
            // Two segments after api, with no key or token.
            config.Routes.MapHttpRoute(ControllerOnlyNoAuth, "api/{controller}/{action}");
            // A bare controller path is accepted only for the controller named version.
            config.Routes.MapHttpRoute(VersionController, "api/{controller}", null, new { controller = "version" });

            //the following line removes the xml media type from the XmlFormatter so JSON is returned by default
            config.Formatters.XmlFormatter.SupportedMediaTypes.Remove(config.Formatters.XmlFormatter.SupportedMediaTypes.FirstOrDefault(t => t.MediaType == "application/xml"));
        }      
    }

}
