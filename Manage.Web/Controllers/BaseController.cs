/*
 * Base controller for pages that need authorization. On construction it loads the current SSO user
 * and copies the name, id, account, role ids and org ids into ViewBag for the views. Before each
 * action it checks the login and resolves the controller and action names. For actions marked with
 * AuthenticateAttribute it then requires one of the user's modules to have a URL containing the
 * controller name. Derived controllers can call AddAdminLog to record an operation through
 * IManagerLogService, using the administrator stored in session.
 */
using AutoMapper;
using Infrastructure;
using Manage.Core.Common;
using Manage.Model.Models;
using Manage.Mvc.Models;
using Manage.Service;
using Manage.Web.Filters;
using OpenAuth.App;
using OpenAuth.App.Response;
using OpenAuth.App.SSO;
using System;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Mvc;

namespace Manage.Web.Controllers
{
    /// <summary>
    /// 这个是需要授权的基础Controller 不需要授权的不要继承
    /// </summary>
    [SafeFilter]
    public class BaseController : SSOController
    {
        private readonly IManagerLogService managerLogService;
        protected string Controllername; //controller名称
        protected string Actionname; //Action名称
        protected Infrastructure.Response Result = new Infrastructure.Response();

        /// <summary>
        /// 当前操作的用户
        /// </summary>
        protected UserWithAccessedCtrls user = new UserWithAccessedCtrls();

        /// <summary>
        /// Read once from app settings and shared by every controller instance.
        /// </summary>
        private static string staticDomain = ConfigurationManager.AppSettings["staticDomain"];
        public BaseController(IManagerLogService managerLogService)
        {
            this.managerLogService = managerLogService;

            //获取登录的用户信息
            try
            {
                user = AuthUtil.GetCurrentUser("");
                ViewBag.Domain = staticDomain;
                // Name, id and account fall back to an empty string when no current user is
                // returned.
                ViewBag.Username = user == null ? "" : user.User.Name;
                ViewBag.UserId = user == null ? "" : user.User.Id;
                ViewBag.Account = user == null ? "" : user.User.Account;
                var role = user.Roles.Select(u => u.Id).ToArray();
                var org = user.Orgs.Select(u => u.Id).ToArray();
                ViewBag.Role = role;
                ViewBag.Org = org;
            }
            catch (Exception ex)
            {
                new RedirectResult("/Account/Login");
            }
        }
        #region 增删改查日志记录
        
        /// <summary>
        /// 添加管理员操作记录
        /// </summary>
        /// <param name="actionType">操作类型</param>
        /// <param name="remark">描述</param>
        public bool AddAdminLog(string actionType, string remark)
        {
            // Id and Account come from the User held in session under "__manager_info".
            var adminInfo = GetAdminInfo();
            ManagerLog model = new ManagerLog()
            {
                ActionType = actionType,
                Remark = remark,
                UserId = adminInfo.Id,
                Username = adminInfo.Account,
                AddTime = DateTime.Now,
                UserIp = Utils.GetIP()
            };
            managerLogService.Add(model);
            // Returns true whenever Add returns normally; an exception from Add or a null admin
            // propagates to the caller.
            return true;
        }
        #endregion

        #region 管理员登录信息

        /// <summary>  
        /// 管理员登录信息
        /// </summary>  
        public User GetAdminInfo()
        {
            // The "as" cast yields null when the session entry is missing or is not a User.
            return HttpContext.Session["__manager_info"] as User;
        }
        #endregion

        #region Action前的验证，验证失败返回信息
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);

            // Requests that are not logged in return here without setting filterContext.Result, so
            // the permission checks below are skipped.
            if (!AuthUtil.CheckLogin(""))
            {
                return;
            }

            // Lower-cased so the comparisons below ignore case, e.g. route value "Categories"
            // becomes "categories".
            Controllername = Request.RequestContext.RouteData.Values["controller"].ToString().ToLower();
            Actionname = filterContext.ActionDescriptor.ActionName.ToLower();

            // Looks up a public method with the same lower-cased name on the runtime controller
            // type; with overloads the first match is enough, and no match throws.
            var action = GetType().GetMethods().FirstOrDefault(u => u.Name.ToLower() == Actionname);
            if (action == null)
            {
                throw new Exception("未能找到Action");
            }

            #region 判断cs的方法是否有验证权限操作

            // Only attributes declared on the action itself are read, because inherit is false;
            // actions without Authenticate skip the module check.
            var authentication = filterContext.ActionDescriptor.GetCustomAttributes(typeof(AuthenticateAttribute), false).FirstOrDefault();
            if (authentication == null)
            {
                return;
            }

            #endregion

            #region 判断用户是否有权限进入控制器
            // Substring match: a module with Url "/Categories/Index" lower-cases to
            // "/categories/index", which contains "categories".
            var result = AuthUtil.GetCurrentUser("").Modules.FirstOrDefault(u => u.Url.ToLower().Contains(Controllername));
            if (result == null)
            {
                // Setting Result redirects and stops the action from running.
                filterContext.Result = new RedirectResult("/Error/NotAuthority");
                return;
            }
            #endregion

            // In demo mode a POST that passed the checks above is rejected with HTTP 400.
            if (ConfigurationManager.AppSettings["version"] == "demo" && Request.HttpMethod == "POST")
            {
                throw new HttpException(400, "演示版本，不能进行该操作，当前模块:" + Controllername + "/" + Actionname);
            }
        }
        #endregion

    }
}
