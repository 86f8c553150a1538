/*
 * Gives AccessuserTask entities the inherited RepositoryBase operations on the database obtained
 * from the supplied IDatabaseFactory, adding nothing of its own.
 */
using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    public class AccessuserTaskRepository : RepositoryBase<AccessuserTask>, IAccessuserTaskRepository
    {
        public AccessuserTaskRepository(IDatabaseFactory databaseFactory)
            : base(databaseFactory)
        { }
    }
}
