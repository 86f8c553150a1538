/*
 * Declares User management: add-or-update, bulk delete, and paged loading by org id. Full load and
 * load by id return object. It also declares a batch fetch by user ids, lookup by account, and a
 * user count for an org id.
 */
using Manage.Model.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Manage.Service
{
    public interface IUserManagerService
    {
        void AddOrUpdate(User model);


        void Delete(String[] ids);


        object Load(String orgId, int pageIndex, int pageSize);


        object LoadAll();


        object LoadById(String Id);

        /// <summary>
        /// //批量返回用户 数据
        /// </summary>
        /// <param name="userids"></param>
        /// <returns></returns>
        List<User> GetUsers(IEnumerable<string> userids);

        User Get(string account);

        int GetUserCntInOrg(string orgId);
    }
}
