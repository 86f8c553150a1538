using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    /// <summary>
    /// 角色权限仓储接口
    /// </summary>
    public interface IManagerRoleValueRepository : IRepository<ManagerRoleValue>
    {
    }
}
