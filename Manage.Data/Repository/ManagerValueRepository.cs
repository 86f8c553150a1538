using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    /// <summary>
    /// Repository for ManagerValue entities; every operation comes from RepositoryBase.
    /// </summary>
    public class ManagerValueRepository : RepositoryBase<ManagerValue>, IManagerValueRepository
    {
        public ManagerValueRepository(IDatabaseFactory databaseFactory)
            : base(databaseFactory)
        { }
    }
}
