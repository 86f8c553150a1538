using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    /// <summary>
    /// Repository for Manager entities; every operation comes from RepositoryBase.
    /// </summary>
    public class ManagerRepository : RepositoryBase<Manager>, IManagerRepository
    {
        public ManagerRepository(IDatabaseFactory databaseFactory)
            : base(databaseFactory)
        { }
    }
}
