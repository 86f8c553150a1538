using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    /// <summary>
    /// Repository for Navigation entities; every operation comes from RepositoryBase.
    /// </summary>
    public class NavigationRepository : RepositoryBase<Navigation>, INavigationRepository
    {
        public NavigationRepository(IDatabaseFactory databaseFactory)
            : base(databaseFactory)
        { }
    }
}
