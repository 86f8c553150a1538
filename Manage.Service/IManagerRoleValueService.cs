/*
 * Declares the ManagerRoleValue contract: CRUD keyed by Int32 plus a listing of values filtered by
 * an int role id.
 */
using System;
using System.Collections.Generic;
using Manage.Model.Models;


namespace Manage.Service
{
    public interface IManagerRoleValueService
    {
        ManagerRoleValue Get(Int32 id);
        IEnumerable<ManagerRoleValue> GetList();
        void Add(ManagerRoleValue model);
        void Delete(Int32 id);
        IEnumerable<ManagerRoleValue> GetList(int roleId);
        void Update(ManagerRoleValue model);

    }
}
