using System;

namespace Manage.Model.Models
{
    /// <summary>
    /// 管理日志; UserId holds the signed-in user's id.
    /// </summary>
    public class ManagerLog
    {
        public int Id { get; set; }
        public string UserId { get; set; }
        public string Username { get; set; }
        public string UserIp { get; set; }
        public string ActionType { get; set; }
        public string Remark { get; set; }
        public DateTime AddTime { get; set; }
    }
}
