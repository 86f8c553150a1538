using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    /// <summary>
    /// 管理日志仓储接口
    /// </summary>
    public interface IManagerLogRepository : IRepository<ManagerLog>
    {
    }
}
