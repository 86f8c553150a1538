/*
 * Declares desktop group queries: a count and a paged list filtered by keyword, the same pair
 * limited to one user, an unpaged per-user list, and a description lookup by user id and group id.
 */
using Manage.Data.Infrastructure;
using Manage.Model.Models;
using Manage.Model.View;
using System.Collections.Generic;

namespace Manage.Data.Repository
{
    /// <summary>
    /// 桌面组仓储接口
    /// </summary>
   public interface IDesktopGroupRepository : IRepository<DesktopGroup>
    {
        int SelectCount(string keyword);
        List<DesktopGroupView> SelectList(int pageIndex, int pageSize, string keyword, string orderby = "");
        int SelectCountByUser(string keyword, string userId);
        List<UserDesktopGroupView> SelectListByUser(int pageIndex, int pageSize, string userId, string keyword, string orderby = "");
        List<UserDesktopGroupView> SelectListByUserNew(string userId);
        string SelectDesc(string userId, int groupId);
    }
}
