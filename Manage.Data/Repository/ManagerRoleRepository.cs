using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    /// <summary>
    /// Repository for ManagerRole entities; every operation comes from RepositoryBase.
    /// </summary>
    public class ManagerRoleRepository : RepositoryBase<ManagerRole>, IManagerRoleRepository
    {
        public ManagerRoleRepository(IDatabaseFactory databaseFactory)
            : base(databaseFactory)
        { }
    }
}
