namespace Manage.Web.ViewModels
{
    /// <summary>
    /// A role in the list, mapped from ManagerRole.
    /// </summary>
    public class ManagerRoleViewModel
    {
        public int Id { get; set; }
        public string RoleName { get; set; }
        public int RoleType { get; set; }
        public int IsSys { get; set; }
    }
}
