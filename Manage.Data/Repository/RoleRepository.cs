/*
 * Implements IRoleRepository on RepositoryBase. Each org or user query first reads the matching
 * role ids from the Relevances set into a list. It then loads the roles whose Id is in that list
 * through GetMany. The paged and counting methods reuse the unpaged LoadInOrgs, so all three
 * follow one membership rule.
 */
using Manage.Data.Infrastructure;
using Manage.Model.Models;
using System.Collections.Generic;
using System.Linq;

namespace Manage.Data.Repository
{
    /// <summary>
    /// Roles; a role belongs to orgs through "RoleOrg" relevance rows (FirstId role, SecondId org)
    /// and to users through "UserRole" rows (FirstId user, SecondId role).
    /// </summary>
    public class RoleRepository : RepositoryBase<Role>, IRoleRepository
    {
        public RoleRepository(IDatabaseFactory databaseFactory)
            : base(databaseFactory)
        {
        }

        /// <summary>
        /// 1-based paging ordered by Id.
        /// </summary>
        public IEnumerable<Role> LoadRoles(int pageindex, int pagesize)
        {
            // Page 3 of size 10 skips (3-1)*10 = 20 roles and takes the next 10.
            return this.GetAll().OrderBy(u => u.Id).Skip((pageindex - 1) * pagesize).Take(pagesize);
        }

        public IEnumerable<Role> LoadInOrgs(params string[] orgId)
        {
            // ToList runs the id query at once. An empty orgId array matches no relevance rows, so
            // the result holds no roles.
            var roleIds = DataContext.Relevances.Where(u => u.Key == "RoleOrg" && orgId.Contains(u.SecondId)).Select(u => u.FirstId).ToList();
            return base.GetMany(u => roleIds.Contains(u.Id));
        }

        public IEnumerable<Role> LoadInOrgs(int pageindex, int pagesize, params string[] orgIds)
        {
            // Ordering and paging come after the membership filter, so page positions count only
            // roles in the given orgs.
            return this.LoadInOrgs(orgIds).OrderBy(u => u.Id).Skip((pageindex - 1) * pagesize).Take(pagesize);
        }

        public int GetRoleCntInOrgs(params string[] orgIds)
        {
            return this.LoadInOrgs(orgIds).Count();
        }

        public IEnumerable<Role> LoadForUser(string userId)
        {
            var roleIds = DataContext.Relevances.Where(u => u.Key == "UserRole" && u.FirstId == userId).Select(u => u.SecondId).ToList();
            return base.GetMany(u => roleIds.Contains(u.Id));
        }

        public void Delete(string id)
        {
            base.Delete(u => u.Id == id);
        }
    }
}
