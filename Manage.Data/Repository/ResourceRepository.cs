/*
 * Reads and deletes Resource rows. It pages them by Id and filters them by TypeId against a list
 * of category ids, with the paged and counted views built on that same filter.
 */
using Manage.Data.Infrastructure;
using Manage.Model.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Manage.Data.Repository
{
    public class ResourceRepository : RepositoryBase<Resource>, IResourceRepository
    {
        public ResourceRepository(IDatabaseFactory databaseFactory)
            : base(databaseFactory)
        {
        }

        public IEnumerable<Resource> LoadResources(int pageindex, int pagesize)
        {
            // Reads DataContext.Resources directly instead of calling GetAll. pageindex 1 with
            // pagesize 20 returns the first 20 resources by Id.
            return DataContext.Resources.OrderBy(u => u.Id).Skip((pageindex - 1) * pagesize).Take(pagesize);
        }

        public IEnumerable<Resource> LoadInOrgs(params string[] orgId)
        {
            // The ids are category ids matched against TypeId. A single empty string returns every
            // resource.
            bool isZero = orgId.Length == 1 && orgId[0] == string.Empty;
            // isZero is computed once outside the predicate, so the query captures only a boolean
            // and the id array.
            return base.GetMany(u => isZero || orgId.Contains(u.TypeId));
        }

        public IEnumerable<Resource> LoadInOrgs(int pageindex, int pagesize, params string[] orgIds)
        {
            // Filtering comes before ordering and paging, so the Id order covers only the matching
            // resources.
            return this.LoadInOrgs(orgIds).OrderBy(u => u.Id).Skip((pageindex - 1) * pagesize).Take(pagesize);
        }

        public int GetResourceCntInOrgs(params string[] orgIds)
        {
            // Shares the single-empty-id rule, so [""] counts every resource.
            return this.LoadInOrgs(orgIds).Count();
        }

        public void Delete(string id)
        {
            // Deletes through the base predicate overload, matching rows whose Id equals id.
            base.Delete(u => u.Id == id);
        }
    }
}
