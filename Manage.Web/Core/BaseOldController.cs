/*
 * Base for MVC controllers that keep the signed-in administrator in the "__manager_info" session
 * entry and write admin action logs through an injected IManagerLogService. AddAdminLog gets the
 * user through GetAdminInfo, so a User must already be stored in the session.
 */
using Manage.Model.Models;
using Manage.Service;
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;
using Manage.Core.Common;
using Manage.Web.Filters;
using User = Manage.Model.Models.User;

namespace Manage.Web.Core
{
    [SafeFilter]
    public class BaseOldController : Controller
    {
        private readonly IManagerLogService managerLogService;
        public BaseOldController(IManagerLogService managerLogService)
        {
            this.managerLogService = managerLogService;
        }

        public bool AddAdminLog(string actionType, string remark)
        {
            var user = GetAdminInfo();
            // If the session holds no User, user is null and this line throws before anything is
            // logged.
            var model = new ManagerLog {ActionType = actionType, Remark = remark, UserId = user.Id, Username = user.Account, AddTime = DateTime.Now, UserIp = Utils.GetIP()};
            managerLogService.Add(model);
            // Always true; a failure in Add shows up as an exception instead.
            return true;
        }

        public User GetAdminInfo()
        {
            // The as cast yields null when the entry is missing or holds another type.
            return Session["__manager_info"] as User;
        }
    }
}
