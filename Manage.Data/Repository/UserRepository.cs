/*
 * Loads users for IUserRepository over RepositoryBase. Org membership is resolved in two steps:
 * read the user ids of the "UserOrg" relevance rows whose org is among those given, then load the
 * users with those ids. The count and paged forms reuse that unpaged query.
 */
using Manage.Data.Infrastructure;
using Manage.Model.Models;
using System.Collections.Generic;
using System.Linq;

namespace Manage.Data.Repository
{
    /// <summary>
    /// Users; a user belongs to orgs through "UserOrg" relevance rows (FirstId user, SecondId org).
    /// </summary>
    public class UserRepository : RepositoryBase<User>, IUserRepository
    {
        public UserRepository(IDatabaseFactory databaseFactory)
            : base(databaseFactory)
        {
        }

        /// <summary>
        /// 1-based paging ordered by Id.
        /// </summary>
        public IEnumerable<User> LoadUsers(int pageindex, int pagesize)
        {
            // Page 2 of size 15 orders users by Id, skips (2-1)*15 = 15 and takes up to 15.
            return this.GetAll().OrderBy(u => u.Id).Skip((pageindex - 1) * pagesize).Take(pagesize);
        }

        public IEnumerable<User> LoadInOrgs(params string[] orgId)
        {
            // A user listed in several of the given orgs is returned once, because the final
            // filter tests user Id against the list.
            var userIds = DataContext.Relevances.Where(u => u.Key == "UserOrg" && orgId.Contains(u.SecondId)).Select(u => u.FirstId).ToList();
            return base.GetMany(u => userIds.Contains(u.Id));
        }

        public int GetUserCntInOrgs(params string[] orgIds)
        {
            return this.LoadInOrgs(orgIds).Count();
        }

        public IEnumerable<User> LoadInOrgs(int pageindex, int pagesize, params string[] orgIds)
        {
            return this.LoadInOrgs(orgIds).OrderBy(u => u.Id).Skip((pageindex - 1) * pagesize).Take(pagesize);
        }
    }
}
