/*
 * Authorization filter whose OnAuthorization sets the result to a redirect to the route named
 * default, with empty controller and action values. Assigning filterContext.Result here stops the
 * requested action from running.
 */
using Manage.Core.Common;
using Manage.Service;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Manage.Web.Filters
{
    class AuthorityFilter : AuthorizeAttribute
    {
        public override void OnAuthorization(AuthorizationContext filterContext)
        {
            var controllerInfo = filterContext.RouteData.Values["controller"].ToString();
            var actionInfo = filterContext.RouteData.Values["action"].ToString();
            var model = filterContext.ActionDescriptor.GetParameters();

            filterContext.Result = new RedirectToRouteResult("default", new RouteValueDictionary(new { controller = "", action = "" }));

        }

    }
}
