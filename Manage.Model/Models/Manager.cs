/*
 * Plain admin account row with integer keys. It has no base class and sets no defaults, so AddTime
 * starts at DateTime.MinValue and the strings start null.
 */
using System;

namespace Manage.Model.Models
{
    /// <summary>
    /// 管理员帐号; RoleId holds the ManagerRole Id.
    /// </summary>
    public class Manager
    {
        public int Id { get; set; }
        public int RoleId { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string RealName { get; set; }
        public string Telephone { get; set; }
        public string Email { get; set; }
        public int IsLock { get; set; }
        public DateTime AddTime { get; set; }
    }
}
