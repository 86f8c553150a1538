using System;

namespace Manage.Web.ViewModels
{
    /// <summary>
    /// An administrator in the list, mapped from Manager; RoleName is filled by the controller.
    /// </summary>
    public class ManagerViewModel
    {
        public int Id { get; set; }
        public int RoleId { get; set; }
        public string RoleName { get; set; }
        public string Username { get; set; }
        public string RealName { get; set; }
        public string Telephone { get; set; }
        public string Email { get; set; }
        public int IsLock { get; set; }
        public DateTime AddTime { get; set; }
    }
}
