using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    /// <summary>
    /// 机器目录仓储接口
    /// </summary>
    public interface ICatalogRepository : IRepository<Catalog>
    {
    }
}
