/*
 * One manager log entry for display, mapped from Model.Models.ManagerLog: id, user name, IP,
 * action type, remark and the time it was added.
 */
using System;
using System.Web;

namespace Manage.Web.ViewModels
{
    public class ManagerLogViewModel
    {
        public string Id { get; set; }
        public string Username { get; set; }
        public string UserIp { get; set; }
        public string ActionType { get; set; }
        public string Remark { get; set; }
        public DateTime AddTime { get; set; }

    }
}
