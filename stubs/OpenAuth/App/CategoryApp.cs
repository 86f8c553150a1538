// Stand-in for the permission library's OpenAuth.App.CategoryApp (no registry serves the library):
// categories through Manage.Service's CategoryManagerService and Manage.Data.
using System.Collections.Generic;
using System.Linq;
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using Manage.Model.Models;
using Manage.Service;
using OpenAuth.App.Request;
using OpenAuth.App.Response;

namespace OpenAuth.App
{
    public class CategoryApp
    {
        private readonly ICategoryManagerService categoryManagerService;
        private readonly ICategoryRepository categoryRepository;
        private readonly IRepository<CategoryType> typeRepository;
        private readonly IUnitOfWork unitOfWork;

        public CategoryApp(ICategoryManagerService categoryManagerService, ICategoryRepository categoryRepository, IRepository<CategoryType> typeRepository, IUnitOfWork unitOfWork)
        {
            this.categoryManagerService = categoryManagerService;
            this.categoryRepository = categoryRepository;
            this.typeRepository = typeRepository;
            this.unitOfWork = unitOfWork;
        }

        /// <summary>One page of the categories of request.TypeId (of all types when empty) whose name holds request.key, by SortNo.</summary>
        public TableData All(QueryCategoriesReq request)
        {
            IEnumerable<Category> categories = categoryManagerService.LoadAll();
            if (!string.IsNullOrEmpty(request.TypeId))
            {
                categories = categories.Where(u => u.TypeId == request.TypeId);
            }
            if (!string.IsNullOrEmpty(request.key))
            {
                categories = categories.Where(u => u.Name != null && u.Name.Contains(request.key));
            }
            var list = categories.OrderBy(u => u.SortNo).ToList();
            return new TableData
            {
                count = list.Count,
                data = list.Skip((request.page - 1) * request.limit).Take(request.limit).ToList()
            };
        }

        public void Delete(string[] ids)
        {
            categoryManagerService.Delete(ids);
        }

        public void Add(Category obj)
        {
            categoryRepository.Add(obj.WithId());
            unitOfWork.Commit();
        }

        public void Update(Category obj)
        {
            categoryRepository.Update(obj);
            unitOfWork.Commit();
        }

        public List<CategoryType> AllTypes()
        {
            return typeRepository.GetAll().ToList();
        }
    }
}
