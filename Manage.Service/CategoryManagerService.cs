/*
 * Reads and deletes categories, working on the subtree below a parent id that the repository's
 * GetSubIds supplies. Load returns one page of that subtree as anonymous objects sorted by SortNo.
 * GetCategoryCntInOrg counts either all categories or only a subtree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Manage.Data;
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using Manage.Model.Models;

namespace Manage.Service
{
    public class CategoryManagerService : ICategoryManagerService
    {
        private readonly IUnitOfWork unitOfWork;
        private readonly ICategoryRepository categoryRepository;

        public CategoryManagerService(IUnitOfWork unitOfWork, ICategoryRepository categoryRepository)
        {
            this.unitOfWork = unitOfWork;
            this.categoryRepository = categoryRepository;
        }
        
        public void AddOrUpdate(Category model)
        {
        }

        public void Delete(string[] ids)
        {
            // All ids are removed in one repository call and one commit; ids with no matching row
            // are simply not matched by the filter.
            categoryRepository.Delete(u => ids.Contains(u.Id));            
            unitOfWork.Commit();
        }

        

        public object Load(string parentId, int pageIndex, int pageSize)
        {
            var all = categoryRepository.GetAll();
            var subIds = categoryRepository.GetSubIds(parentId);
            // pageIndex is 1-based: pageIndex 3 with pageSize 10 skips 20 rows and takes the next
            // 10. Sorting comes before paging so page contents follow SortNo. typeName is the
            // parent's name, the same on every row, and GetCategoryName is called once per row.
            return all.Where(u => subIds.Contains(u.Id)).OrderBy(u => u.SortNo).Skip((pageIndex - 1) * pageSize).Take(pageSize).Select(u => new
            {
                text = u.Name,
                disabled = u.Disabled,
                sortno = u.SortNo,
                icon = u.Icon,
                desc = u.Description,
                typeId = u.TypeId,
                id = u.Id,
                typeName = categoryRepository.GetCategoryName(parentId)               
            }).ToList();
        }

        public List<Model.Models.Category> LoadAll()
        {
            return categoryRepository.GetAll().ToList();
        }       
        

        public Category Get(string id)
        {
            // Never returns null: an unknown id yields a new empty Category.
            return categoryRepository.Get(u => u.Id == id) ?? new Category();
        }

        /// <summary>
        /// 获取分类数量
        /// </summary>
        /// <param name="categoryId">分类Id</param>
        /// <returns>分类数量</returns>
        public int GetCategoryCntInOrg(string categoryId)
        {
            var r = categoryRepository.GetAll().Count();
            // An empty id keeps the count of all categories. Any other id, null included since it
            // is not equal to string.Empty, is counted over its subtree ids instead.
            if (categoryId != string.Empty)
            {
                var ids = categoryRepository.GetSubIds(categoryId);                
                r = categoryRepository.GetCategoryCntInOrgs(ids.ToArray());
            }
            return r;
        }



        private void ChangeModuleCascade(Category org)
        {
        }
    }
}
