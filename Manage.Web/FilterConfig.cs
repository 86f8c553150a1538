/*
 * Adds HandleErrorAttribute as a global filter, so unhandled action exceptions render the Error
 * view when custom errors are enabled.
 */
using System.Web;
using System.Web.Mvc;

namespace Manage.Web
{
    public class FilterConfig
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new HandleErrorAttribute());
        }
    }
}
