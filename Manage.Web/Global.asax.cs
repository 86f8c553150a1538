/*
 * Application_Start configures the site once when the application starts: dependency injection and
 * object maps, global filters, routes and areas, a form-to-JObject binder and the Entity Framework
 * initializer. It then writes a startup entry to the daily log.
 */
using Manage.Core.Common;
using Manage.Data;
using Manage.Mvc.Models;
using Manage.Web.Register;
using Newtonsoft.Json.Linq;
using System.Data.Entity;
using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;

namespace Manage.Web
{
    public class MvcApplication : System.Web.HttpApplication
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new HandleErrorAttribute());
        }

        protected void Application_Start()
        {

            Bootstrapper.Run();
            FilterConfig.RegisterGlobalFilters(GlobalFilters.Filters);
            RouteConfig.RegisterRoutes(RouteTable.Routes);
            AreaRegistration.RegisterAllAreas();

            // After this, any action parameter of type JObject is filled from the posted form.
            ModelBinders.Binders.Add(typeof(JObject), new JobjectModelBinder());
            Database.SetInitializer<ManageDbContext>(new ManageInitData());
            LogHelper.WriteByDaily("启动Web", MsgType.Error);
        }

    }
}
