// Part of the stand-in for the permission library (no registry serves it): a repository for the
// entities that Manage.Data has no repository of (ResourceItem, Application, CategoryType),
// served as IRepository<T> by AutofacExt.
using Manage.Data.Infrastructure;

namespace OpenAuth.App
{
    public class EntityRepository<T> : RepositoryBase<T> where T : class
    {
        public EntityRepository(IDatabaseFactory databaseFactory)
            : base(databaseFactory)
        {
        }
    }
}
