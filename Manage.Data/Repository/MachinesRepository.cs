using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    /// <summary>
    /// Repository for Machines entities; every operation comes from RepositoryBase.
    /// </summary>
    public class MachinesRepository : RepositoryBase<Machines>, IMachinesRepository
    {
        public MachinesRepository(IDatabaseFactory databaseFactory)
            : base(databaseFactory)
        { }
    }
}
