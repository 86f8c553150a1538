namespace Manage.Model.Models
{
    /// <summary>
    /// 角色权限: one row per role, nav name and action type.
    /// </summary>
    public class ManagerRoleValue
    {
        public int Id { get; set; }
        public int RoleId { get; set; }
        public string NavName { get; set; }
        public string ActionType { get; set; }
    }
}
