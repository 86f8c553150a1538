using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    /// <summary>
    /// 模块元素仓储接口
    /// </summary>
    public interface IModuleElementRepository : IRepository<ModuleElement>
    {
    }
}
