namespace Manage.Model.Enum
{
    /// <summary>
    /// 管理员角色类型, the values ManagerRole.RoleType holds.
    /// </summary>
    public enum RoleType
    {
        超级管理员 = 1,
        普通用户 = 2
    }
}
