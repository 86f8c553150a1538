using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    /// <summary>
    /// Repository for MonitorRule entities; every operation comes from RepositoryBase.
    /// </summary>
    public class MonitorRuleRepository : RepositoryBase<MonitorRule>, IMonitorRuleRepository
    {
        public MonitorRuleRepository(IDatabaseFactory databaseFactory)
            : base(databaseFactory)
        { }
    }
}
