namespace Manage.Model.Models
{
    /// <summary>
    /// 管理员角色; IsSys = 1 marks the built-in super-admin role.
    /// </summary>
    public class ManagerRole
    {
        public int Id { get; set; }
        public string RoleName { get; set; }
        public int RoleType { get; set; }
        public int IsSys { get; set; }
    }
}
