/*
 * Declares menu module lookups: paged listing of all modules, loading modules within given
 * organization ids with or without paging, counting them, getting sub-ids under an organization,
 * and deletion by string id.
 */
using Manage.Data.Infrastructure;
using Manage.Model.Models;
using System.Collections.Generic;

namespace Manage.Data.Repository
{
    /// <summary>
    /// 菜单仓储接口
    /// </summary>
    public interface IModuleRepository : IRepository<Module>
    {
        IEnumerable<Module> LoadModules(int pageindex, int pagesize);
        IEnumerable<Module> LoadInOrgs(params string[] orgId);
        IEnumerable<Module> LoadInOrgs(int pageindex, int pagesize, params string[] orgIds);
        int GetModuleCntInOrgs(params string[] orgIds);
        IEnumerable<string> GetSubIds(string orgId);
        void Delete(string id);
    }
}
