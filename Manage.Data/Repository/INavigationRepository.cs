using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    /// <summary>
    /// 后台导航仓储接口
    /// </summary>
    public interface INavigationRepository : IRepository<Navigation>
    {
    }
}
