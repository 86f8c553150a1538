/*
 * Reads and deletes Category rows through RepositoryBase queries. The paged overload and the count
 * are built on the same id-list filter, so a page and its total agree. Lookups by Id return an
 * empty string or an empty sequence when nothing matches.
 */
using Manage.Data.Infrastructure;
using Manage.Model.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Manage.Data.Repository
{
    public class CategoryRepository : RepositoryBase<Category>, ICategoryRepository
    {
        public CategoryRepository(IDatabaseFactory databaseFactory)
            : base(databaseFactory)
        { }

        public IEnumerable<Category> LoadCategorys(int pageindex, int pagesize)
        {
            // Pages are 1-based: pageindex 2 with pagesize 10 skips 10 rows and takes the next 10.
            // Ordering by Id first keeps pages stable between calls.
            return this.GetAll().OrderBy(u => u.Id).Skip((pageindex - 1) * pagesize).Take(pagesize);
        }

        public IEnumerable<Category> LoadInOrgs(params string[] orgId)
        {
            // Matches categories by their own Id, not by a parent, so an empty array matches
            // nothing.
            return base.GetMany(u => orgId.Contains(u.Id));
        }

        public IEnumerable<Category> LoadInOrgs(int pageindex, int pagesize, params string[] orgIds)
        {
            // Filters before ordering and paging, so the page is taken from the filtered set only.
            return this.LoadInOrgs(orgIds).OrderBy(u => u.Id).Skip((pageindex - 1) * pagesize).Take(pagesize);
        }

        public int GetCategoryCntInOrgs(params string[] orgIds)
        {
            // Counts the same filtered set that the paged overload pages through, so callers can
            // work out page totals.
            return this.LoadInOrgs(orgIds).Count();
        }

        /// <summary>
        /// Returns the Ids of all categories whose Name contains this category's Name, this
        /// category included; none when no category has this Id.
        /// </summary>
        public IEnumerable<string> GetSubIds(string categoryId)
        {
            var model = base.Get(u => u.Id == categoryId);
            if (model == null) return Enumerable.Empty<string>();
            // The match is a substring test, so a category named Net would also yield the ids of
            // Network and Subnet.
            return base.GetMany(u => u.Name.Contains(model.Name)).Select(u => u.Id);
        }

        public string GetCategoryName(string categoryId)
        {
            var category = base.Get(u => u.Id == categoryId);
            if (category != null)
            {
                return category.Name;
            }
            // An unknown id yields an empty string rather than null.
            return string.Empty;
        }

        public void Delete(string id)
        {
            // Deletes through the base predicate overload, matching rows whose Id equals id.
            base.Delete(u => u.Id == id);
        }
    }
}
