/*
 * Declares Role management, where AddOrUpdate takes a Newtonsoft JObject rather than a Role. It
 * also covers delete, paged loading by org, listings for a user or an org and user, strings for a
 * role name, a count per org, lookup and full load.
 */
using Manage.Model.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Manage.Service
{
    public interface IRoleManagerService
    {
        void AddOrUpdate(JObject obj);
        void Delete(string id);
        object Load(String orgId, int pageIndex, int pageSize);
        List<Role> LoadForUser(String userId);
        List<object> LoadForOrgAndUser(String orgId, string userId);

        List<string> GetUsersInRole(String roleName);

        int GetRoleCntInOrg(string orgId);

        Role Get(string id);

        object LoadAll();
    }
}
