/*
 * Reads and deletes Module rows through RepositoryBase. It offers paged and counted views over the
 * modules whose parent is in a given id list, and it finds a module's descendants by CascadeId.
 */
using Manage.Data.Infrastructure;
using Manage.Model.Models;
using System.Collections.Generic;
using System.Linq;

namespace Manage.Data.Repository
{
    public class ModuleRepository : RepositoryBase<Module>, IModuleRepository
    {
        public ModuleRepository(IDatabaseFactory databaseFactory)
            : base(databaseFactory)
        {
        }

        public IEnumerable<Module> LoadModules(int pageindex, int pagesize)
        {
            // Pages are 1-based: pageindex 3 with pagesize 5 skips 10 modules ordered by Id and
            // takes 5.
            return this.GetAll().OrderBy(u => u.Id).Skip((pageindex - 1) * pagesize).Take(pagesize);
        }

        public IEnumerable<Module> LoadInOrgs(params string[] orgId)
        {
            // Selects the children of the given modules by ParentId. Modules with no parent are
            // never returned, and an empty array returns none.
            return base.GetMany(u => u.ParentId != null && orgId.Contains(u.ParentId));
        }

        public IEnumerable<Module> LoadInOrgs(int pageindex, int pagesize, params string[] orgIds)
        {
            // Filters first, then orders by Id and pages, so each page holds only children of the
            // listed modules.
            return this.LoadInOrgs(orgIds).OrderBy(u => u.Id).Skip((pageindex - 1) * pagesize).Take(pagesize);
        }

        public int GetModuleCntInOrgs(params string[] orgIds)
        {
            // Counts the same child set that the paged overload walks.
            return this.LoadInOrgs(orgIds).Count();
        }

        public IEnumerable<string> GetSubIds(string parentId)
        {
            var parent = base.Get(u => u.Id == parentId);
            // A module is included when its CascadeId contains the parent's CascadeId, so the
            // parent's own Id is in the result.
            return base.GetMany(u => u.CascadeId.Contains(parent.CascadeId)).Select(u => u.Id);
        }

        public void Delete(string id)
        {
            base.Delete(u => u.Id == id);
        }
    }
}
