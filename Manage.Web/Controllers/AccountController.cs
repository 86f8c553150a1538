/*
 * Signs administrators in through the SSO helper with the configured app key and returns the
 * outcome to the browser as serialized JSON text. Both POST sign-in actions put the returned token
 * in a "Token" cookie that lasts ten days. The model-based Login also stores a User in the
 * "__manager_info" session slot before calling AddAdminLog, which reads that slot back, so the
 * session must be filled first. Logout ends the SSO session and goes back to the Login page, and
 * the Login page is replaced by /Setting while the IsSetting setting is "0".
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Mvc;
using Manage.Core;
using Manage.Core.Common;
using Manage.Model.Models;
using Manage.Service;
using Manage.Web.Core;
using Manage.Web.Filters;
using Manage.Web.ViewModels;
using Newtonsoft.Json;
using Infrastructure;
using User = Manage.Model.Models.User;

namespace Manage.Web.Controllers
{
    /// <summary>
    /// 后台管理员帐户
    /// </summary>
    [SafeFilter]
    public class AccountController : BaseOldController
    {
        /// <summary>
        /// Login calls Get on this for every account except "system"; the constructor does not
        /// assign it.
        /// </summary>
        public OpenAuth.App.UserManagerApp App { get; set; }
       /// <summary>
       /// Read from AppSettings for each controller instance, passed to every SSO Login call and
       /// handed to the Index view.
       /// </summary>
       string _appKey = System.Configuration.ConfigurationManager.AppSettings["SSOAppKey"];

       public AccountController(IManagerLogService managerLogService) : base(managerLogService)
       {
       }

        public ActionResult Index()
        {
            ViewBag.AppKey = _appKey;
            return View();
        }
        /// <summary>
        /// Returns JSON text rather than an ActionResult, and on success Result names the page to
        /// open. Unlike Login, this does not fill the session or write an admin log.
        /// </summary>
        [HttpPost]
        public string Index(string username, string password)
        {
            OpenAuth.App.SSO.LoginResult ret = new OpenAuth.App.SSO.LoginResult();
            try
            {

                var userinfo = OpenAuth.App.SSO.AuthUtil.Login(_appKey, username, password);

                // 200 is the only code treated as success; any other code gets a fixed failure
                // message, not the SSO one.
                if (userinfo.Code == 200)
                {
                    HttpCookie cookie = new HttpCookie("Token", userinfo.Token);
                    // Uses local time, so signing in at 09:00 gives a cookie that expires at 09:00
                    // ten days later.
                    DateTime time = DateTime.Now.AddDays(10);
                    cookie.Expires = time;//有效期10天后
                    this.Response.Cookies.Add(cookie);
                    ret.Result = "/home/index";
                }
                else
                {
                    ret.Message = "登录失败";

                }

            }
            catch (Exception ex)
            {
                // Exceptions from the SSO call or cookie handling become a 500 result carrying the
                // exception text instead of an error page.
                ret.Code = 500;
                ret.Message = ex.Message;
            }
            return JsonHelper.Instance.Serialize(ret);
           
        }
        /// <summary>
        /// Static, so it is read once and shared by all instances; the Login view receives it as
        /// Domain.
        /// </summary>
        static string staticDomain = System.Configuration.ConfigurationManager.AppSettings["staticDomain"];
       public ActionResult Login()
       {
           ViewBag.Domain = staticDomain;
            // A plain string comparison: a missing key gives null and so shows the login view.
            if (System.Configuration.ConfigurationManager.AppSettings["IsSetting"] == "0")

            {
                return Redirect("/Setting");
            }
            return View();
        }

        /// <summary>
        /// 后台管理员帐户登录
        /// </summary>
        [HttpPost]
        public string Login(LoginViewModel model)
        {
            OpenAuth.App.SSO.LoginResult ret = new OpenAuth.App.SSO.LoginResult();
            try
            {
                
               var userinfo = OpenAuth.App.SSO.AuthUtil.Login(_appKey, model.Username,model.Password);

                if (userinfo.Code == 200)
                {
                    HttpCookie cookie = new HttpCookie("Token", userinfo.Token);
                    DateTime time = DateTime.Now.AddDays(10);
                    cookie.Expires = time;//有效期10天后
                    this.Response.Cookies.Add(cookie);
                    Manage.Model.Models.User uinfo = new User();
                    // "system" is matched in any casing and built here without calling App.Get;
                    // every other name is loaded through App.Get.
                    if (model.Username.ToLower() == "system") //系统用户
                    {
                        uinfo.Id = Guid.Empty.ToString();
                        uinfo.Account = "system";
                    }
                    else
                    {
                        uinfo = App.Get(model.Username);
                    }
                    
                    // Must come before AddAdminLog, which reads this slot for the user id and
                    // account written to the log entry.
                    Session["__manager_info"] = uinfo; //记录登录的用户信息
                    AddAdminLog("Login", "用户登录");
                    ret.Result="/home/Index";
                }
                else
                {
                    // Unlike Index, a failure here passes on the SSO message with code 500.
                    ret.Code = 500;
                    ret.Message = userinfo.Message;
                }

            }
            catch (Exception ex)
            {
                ret.Code = 500;
                ret.Message = ex.Message;
            }
            return JsonHelper.Instance.Serialize(ret);
        }

       /// <summary>
       /// 管理员退出
       /// </summary>
       public ActionResult Logout()
        {
            // Ends the SSO session, then redirects to the Login GET action.
            OpenAuth.App.SSO.AuthUtil.Logout();
           return this.RedirectToAction("Login", "Account");
        }
    }
}
