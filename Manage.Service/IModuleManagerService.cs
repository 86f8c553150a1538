/*
 * Declares Module management: add-or-update, delete by string id, paged loading under a parent for
 * a login user, full listing, and listings for a user Guid or a role id.
 */
using System;
using System.Collections.Generic;
using Manage.Model.Models;

namespace Manage.Service
{
    public interface IModuleManagerService
    {
        void AddOrUpdate(Module model);
        void Delete(String id);
        object Load(String loginUser, String parentId, int pageIndex, int pageSize);
        List<Module> LoadAll();
        List<Module> LoadForUser(Guid userId);
        List<Module> LoadForRole(String roleId);
    }
}
