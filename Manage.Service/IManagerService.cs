/*
 * Declares the Manager contract: CRUD keyed by Int32 and Save, lookup and existence check by
 * username, login by username and password, and bulk delete. Paging lets the caller supply the
 * sort key and filter as delegates, plus a sortOrder string.
 */
using System;
using System.Collections.Generic;
using Manage.Model.Models;

namespace Manage.Service
{
    public interface IManagerService
    {
        Manager Get(Int32 id);
        IEnumerable<Manager> GetList();
        void Add(Manager model);
        void Delete(Int32 id);
        void Update(Manager model);
        Manager Login(String username, String password);
        Manager Get(String username);
        void Delete(String[] ids);
        IEnumerable<Manager> GetListByPaging(int pageIndex, int pageSize, Func<Manager, String> orderName, string sortOrder, Func<Manager, Boolean> exp, out int count);
        Boolean ExistUsername(String username);
        void Save();
    }
}
