/*
 * Gives AccessuserRule entities the inherited RepositoryBase operations on the database obtained
 * from the supplied IDatabaseFactory, adding nothing of its own.
 */
using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    public class AccessuserRuleRepository : RepositoryBase<AccessuserRule>, IAccessuserRuleRepository
    {
        public AccessuserRuleRepository(IDatabaseFactory databaseFactory)
            : base(databaseFactory)
        { }
    }
}
