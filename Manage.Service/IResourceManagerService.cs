/*
 * Declares Resource management: add-or-update, bulk delete, paged loading by category for a login
 * user, LoadWithAccess keyed by access type and first id, full listing, lookup by id, and a count
 * by category id.
 */
using Manage.Model.Models;
using System;
using System.Collections.Generic;

namespace Manage.Service
{
    public interface IResourceManagerService
    {
        void AddOrUpdate(Resource resource);

        void Delete(string[] ids);

        object Load(string loginUser, string categoryId, int pageIndex, int pageSize);

        List<object> LoadWithAccess(string loginUser, string accessType, string firstId, string categoryId);

        List<Resource> LoadAll();

        Resource Get(String id);

        int GetResourceCntInOrg(string categoryId);
    }
}
