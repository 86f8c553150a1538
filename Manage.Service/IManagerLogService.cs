/*
 * Declares the ManagerLog contract: CRUD keyed by int and Save, keyword listing, and bulk delete
 * by id strings. Paging returns an IPagedList from Manage.Core.Common instead of an IEnumerable
 * with an out count.
 */
using Manage.Core.Common;
using Manage.Model.Models;
using System;
using System.Collections.Generic;

namespace Manage.Service
{
    public interface IManagerLogService
    {
        ManagerLog Get(int id);
        IEnumerable<ManagerLog> GetList();
        void Add(ManagerLog model);
        void Delete(int id);
        void Update(ManagerLog model);

        IEnumerable<ManagerLog> GetList(String keyword);
        IPagedList<ManagerLog> GetListByPaging(int pageIndex, int pageSize, String keyword);
        void Delete(String[] ids);
        void Save();
    }
}
