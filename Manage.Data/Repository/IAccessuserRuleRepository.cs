using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    /// <summary>
    /// 规则分配仓储接口
    /// </summary>
    public interface IAccessuserRuleRepository : IRepository<AccessuserRule>
    {
    }
}
