/*
 * Declares user lookups: paged listing of all users, plus loading users that belong to given
 * organization ids, with or without paging, and counting them.
 */
using Manage.Data.Infrastructure;
using Manage.Model.Models;
using System.Collections.Generic;

namespace Manage.Data.Repository
{
    /// <summary>
    /// 用户仓储接口
    /// </summary>
    public interface IUserRepository : IRepository<User>
    {
        IEnumerable<User> LoadUsers(int pageindex, int pagesize);
        IEnumerable<User> LoadInOrgs(params string[] orgId);
        int GetUserCntInOrgs(params string[] orgIds);
        /// <summary>
        /// A call that starts with two ints selects this paged overload, while a call with only ids
        /// goes to the unpaged LoadInOrgs.
        /// </summary>
        IEnumerable<User> LoadInOrgs(int pageindex, int pagesize, params string[] orgIds);
    }
}
