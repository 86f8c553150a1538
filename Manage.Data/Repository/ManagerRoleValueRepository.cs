using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    /// <summary>
    /// Repository for ManagerRoleValue entities; every operation comes from RepositoryBase.
    /// </summary>
    public class ManagerRoleValueRepository : RepositoryBase<ManagerRoleValue>, IManagerRoleValueRepository
    {
        public ManagerRoleValueRepository(IDatabaseFactory databaseFactory)
            : base(databaseFactory)
        { }
    }
}
