using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    /// <summary>
    /// 管理员权限仓储接口
    /// </summary>
    public interface IManagerValueRepository : IRepository<ManagerValue>
    {
    }
}
