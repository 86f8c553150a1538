/*
 * Declares Org management: add-or-update, bulk delete, and full listing. LoadAllChildren returns
 * object, while LoadDirectChildren returns a List of Org. It also declares listings for a user
 * Guid or a role id.
 */
using Manage.Model.Models;
using System;
using System.Collections.Generic;

namespace Manage.Service
{
    public interface IOrgManagerService
    {
        void AddOrUpdate(Org model);

        void Delete(String[] ids);

        List<Org> LoadAll();

        object LoadAllChildren(string orgId);

        List<Org> LoadDirectChildren(string orgId);

        List<Org> LoadForUser(Guid userId);

        List<Org> LoadForRole(String roleId);
    }
}
