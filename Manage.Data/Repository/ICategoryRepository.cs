/*
 * Declares the category queries that go beyond the generic repository: paging, loading and
 * counting by org ids, finding the ids of sub-categories, looking up a category's name, and
 * deleting by id.
 */
using Manage.Data.Infrastructure;
using Manage.Model.Models;
using System.Collections.Generic;

namespace Manage.Data.Repository
{
    /// <summary>
    /// 分类仓储接口
    /// </summary>
    public interface ICategoryRepository : IRepository<Category>
    {
        IEnumerable<Category> LoadCategorys(int pageindex, int pagesize);
        IEnumerable<Category> LoadInOrgs(params string[] orgId);
        IEnumerable<Category> LoadInOrgs(int pageindex, int pagesize, params string[] orgIds);
        int GetCategoryCntInOrgs(params string[] orgIds);
        IEnumerable<string> GetSubIds(string categoryId);
        string GetCategoryName(string categoryId);
        void Delete(string id);
    }
}
