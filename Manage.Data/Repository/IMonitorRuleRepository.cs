using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    /// <summary>
    /// 预警规则仓储接口
    /// </summary>
    public interface IMonitorRuleRepository : IRepository<MonitorRule>
    {
    }
}
