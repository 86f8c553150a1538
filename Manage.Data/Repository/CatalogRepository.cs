/*
 * Gives Catalog entities the inherited RepositoryBase operations on the database obtained from the
 * supplied IDatabaseFactory, adding nothing further.
 */
using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    public class CatalogRepository : RepositoryBase<Catalog>, ICatalogRepository
    {
        public CatalogRepository(IDatabaseFactory databaseFactory)
            : base(databaseFactory)
        { }
    }
}
