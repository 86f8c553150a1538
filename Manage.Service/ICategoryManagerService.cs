/*
 * Declares Category management keyed by string ids: add-or-update in one call, bulk delete, paged
 * loading under a parent id returned as object, full listing, lookup and a count for a category
 * id.
 */
using Manage.Model.Models;
using System.Collections.Generic;

namespace Manage.Service
{
    public interface ICategoryManagerService
    {
        void AddOrUpdate(Category model);

        void Delete(string[] ids);

        object Load(string parentId, int pageIndex, int pageSize);

        List<Category> LoadAll();

        Category Get(string id);

        int GetCategoryCntInOrg(string categoryId);
    }
}
