using System.Web.Mvc;

namespace Manage.Web.Controllers
{
    /// <summary>
    /// Error pages; BaseController sends a user without the module of a controller to NotAuthority.
    /// </summary>
    public class ErrorController : Controller
    {
        public ActionResult NotAuthority()
        {
            return View();
        }
    }
}
