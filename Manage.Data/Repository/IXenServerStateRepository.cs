using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    /// <summary>
    /// XenServer 状态仓储接口
    /// </summary>
    public interface IXenServerStateRepository : IRepository<XenServerState>
    {
    }
}
