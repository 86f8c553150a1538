/*
 * Declares resource lookups: paged listing of all resources, loading and counting resources within
 * given organization ids, and deletion by string id.
 */
using Manage.Data.Infrastructure;
using Manage.Model.Models;
using System.Collections.Generic;

namespace Manage.Data.Repository
{
    /// <summary>
    /// 资源仓储接口
    /// </summary>
    public interface IResourceRepository : IRepository<Resource>
    {
        IEnumerable<Resource> LoadResources(int pageindex, int pagesize);
        /// <summary>
        /// As a params array, calling this with no ids passes an empty array.
        /// </summary>
        IEnumerable<Resource> LoadInOrgs(params string[] orgId);
        IEnumerable<Resource> LoadInOrgs(int pageindex, int pagesize, params string[] orgIds);
        int GetResourceCntInOrgs(params string[] orgIds);
        void Delete(string id);
    }
}
