using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    public class ModuleElementRepository : RepositoryBase<ModuleElement>, IModuleElementRepository
    {
        public ModuleElementRepository(IDatabaseFactory databaseFactory)
            : base(databaseFactory)
        { }
    }
}
