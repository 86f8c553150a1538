/*
 * Declares the role queries that go beyond the generic repository. RoleRepository below implements
 * them with 1-based paging by Id, and takes org and user membership from relevance rows.
 */
using Manage.Data.Infrastructure;
using Manage.Model.Models;
using System.Collections.Generic;

namespace Manage.Data.Repository
{
    /// <summary>
    /// 角色仓储接口
    /// </summary>
    public interface IRoleRepository : IRepository<Role>
    {
        IEnumerable<Role> LoadRoles(int pageindex, int pagesize);
        IEnumerable<Role> LoadInOrgs(params string[] orgId);
        IEnumerable<Role> LoadInOrgs(int pageindex, int pagesize, params string[] orgIds);
        int GetRoleCntInOrgs(params string[] orgIds);
        IEnumerable<Role> LoadForUser(string userId);
        void Delete(string id);
    }
}
