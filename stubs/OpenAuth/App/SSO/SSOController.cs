// Stand-in for the permission library's OpenAuth.App.SSO.SSOController (no registry serves the
// library): the base of the signed-in pages; a request without a valid sign-in is sent to the
// sign-in page instead of the action.
using System.Web.Mvc;

namespace OpenAuth.App.SSO
{
    public class SSOController : Controller
    {
        public const string Token = "Token";

        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (!AuthUtil.CheckLogin(""))
            {
                filterContext.Result = new RedirectResult("/Account/Login");
                return;
            }
            base.OnActionExecuting(filterContext);
        }

    }
}
