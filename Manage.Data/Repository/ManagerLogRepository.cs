using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    /// <summary>
    /// Repository for ManagerLog entities; every operation comes from RepositoryBase.
    /// </summary>
    public class ManagerLogRepository : RepositoryBase<ManagerLog>, IManagerLogRepository
    {
        public ManagerLogRepository(IDatabaseFactory databaseFactory)
            : base(databaseFactory)
        { }
    }
}
