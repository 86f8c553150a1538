using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    /// <summary>
    /// 服务器仓储接口
    /// </summary>
    public interface IServiceRepository : IRepository<Service>
    {
    }
}
