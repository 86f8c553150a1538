using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    /// <summary>
    /// Repository for XenServerState entities; every operation comes from RepositoryBase.
    /// </summary>
    public class XenServerStateRepository : RepositoryBase<XenServerState>, IXenServerStateRepository
    {
        public XenServerStateRepository(IDatabaseFactory databaseFactory)
            : base(databaseFactory)
        { }
    }
}
