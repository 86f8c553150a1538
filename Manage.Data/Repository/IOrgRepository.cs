/*
 * Declares organization lookups: all organizations, those linked to a given user or role, and the
 * sub-organizations under one organization id.
 */
using Manage.Data.Infrastructure;
using Manage.Model.Models;
using System.Collections.Generic;

namespace Manage.Data.Repository
{
    /// <summary>
    /// 机构仓储接口
    /// </summary>
    public interface IOrgRepository : IRepository<Org>
    {
        IEnumerable<Org> LoadOrgs();
        IEnumerable<Org> LoadByUser(string userId);
        IEnumerable<Org> LoadByRole(string roleId);
        IEnumerable<Org> GetSubOrgs(string orgId);
    }
}
