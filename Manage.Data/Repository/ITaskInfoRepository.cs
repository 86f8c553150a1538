using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    /// <summary>
    /// 任务信息仓储接口
    /// </summary>
    public interface ITaskInfoRepository : IRepository<TaskInfo>
    {
    }
}
