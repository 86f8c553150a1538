using System.Web.Mvc;
using System.Web.Routing;

namespace Manage.Web
{
    /// <summary>
    /// Routes of the site. The filters send refused requests to the route named "default", whose
    /// start page is the sign-in page.
    /// </summary>
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            routes.MapRoute(
                name: "default",
                url: "{controller}/{action}/{id}",
                defaults: new { controller = "Account", action = "Index", id = UrlParameter.Optional });
        }
    }
}
