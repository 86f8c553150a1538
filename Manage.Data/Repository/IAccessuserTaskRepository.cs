using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    /// <summary>
    /// 任务分配仓储接口
    /// </summary>
    public interface IAccessuserTaskRepository : IRepository<AccessuserTask>
    {
    }
}
