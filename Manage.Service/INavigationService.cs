/*
 * Declares the Navigation contract: CRUD keyed by Int32 and Save, bulk delete by id strings, and a
 * listing of the entries under an int parent id.
 */
using System;
using System.Collections.Generic;
using Manage.Model.Models;

namespace Manage.Service
{
    public interface INavigationService
    {
        Navigation Get(Int32 id);
        IEnumerable<Navigation> GetList();
        void Add(Navigation model);
        void Delete(Int32 id);
        void Update(Navigation model);
        IEnumerable<Navigation> GetList(int parentId);
        void Delete(String[] ids);
        void Save();
    }
}
