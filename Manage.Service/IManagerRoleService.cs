/*
 * Declares the ManagerRole contract: CRUD keyed by Int32 and Save, keyword listing, and bulk
 * delete by id strings. Add and Update overloads take the role together with a sequence of
 * ManagerRoleValue items in one call.
 */
using System;
using System.Collections.Generic;
using Manage.Model.Models;
using Manage.Model.View;
using Manage.Model.Enum;

namespace Manage.Service
{
    public interface IManagerRoleService
    {
        ManagerRole Get(Int32 id);
        IEnumerable<ManagerRole> GetList();
        void Add(ManagerRole model);
        void Delete(Int32 id);
        void Update(ManagerRole model);

        void Add(ManagerRole model, IEnumerable<ManagerRoleValue> list);
        void Update(ManagerRole model, IEnumerable<ManagerRoleValue> list);

        void Delete(String[] ids);
        IEnumerable<ManagerRole> GetList(String keyword);
        void Save();
    }
}
