/*
 * Runs one-time startup setup: it builds the Autofac container through OpenAuth.App, then
 * registers all AutoMapper maps. Application_Start calls Run before anything else.
 */
using Manage.Web.Mappings;
using OpenAuth.App;

namespace Manage.Web
{
    public static class Bootstrapper
    {
        /// <summary>
        /// 全局启动执行方法
        /// </summary>
        public static void Run()
        {
            SetAutofacContainer();
            AutoMapperConfiguration.Configure();
        }

        private static void SetAutofacContainer()
        {
            OpenAuth.App.AutofacExt.InitAutofac();
        }
    }
}
