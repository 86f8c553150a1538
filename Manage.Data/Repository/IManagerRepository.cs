using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    /// <summary>
    /// 管理员仓储接口
    /// </summary>
    public interface IManagerRepository : IRepository<Manager>
    {
    }
}
