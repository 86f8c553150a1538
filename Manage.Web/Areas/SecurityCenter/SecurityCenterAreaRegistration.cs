using System.Web.Mvc;

namespace Manage.Web.Areas.SecurityCenter
{
    /// <summary>
    /// The SecurityCenter area, registered by AreaRegistration.RegisterAllAreas; it holds no
    /// controllers of its own.
    /// </summary>
    public class SecurityCenterAreaRegistration : AreaRegistration
    {
        public override string AreaName
        {
            get { return "SecurityCenter"; }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
            context.MapRoute(
                "SecurityCenter_default",
                "SecurityCenter/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional });
        }
    }
}
