using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    /// <summary>
    /// 机器仓储接口
    /// </summary>
    public interface IMachinesRepository : IRepository<Machines>
    {
    }
}
