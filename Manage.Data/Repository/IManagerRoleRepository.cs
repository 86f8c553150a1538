using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    /// <summary>
    /// 管理员角色仓储接口
    /// </summary>
    public interface IManagerRoleRepository : IRepository<ManagerRole>
    {
    }
}
