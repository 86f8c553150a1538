/*
 * Provides list, load, save, delete and count operations for resources, backed by repositories
 * that share one unit of work. Writes go through the resource repository and end with a
 * unit-of-work commit. Load and LoadWithAccess start from the resources that the authorisation
 * factory gives for a login user, then narrow them to a category tree through the category
 * repository. LoadWithAccess also checks the relevance repository to mark which of those resources
 * are already linked.
 */
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using Manage.Model.Models;
using System.Collections.Generic;
using System.Linq;

namespace Manage.Service
{
    public class ResourceManagerService : IResourceManagerService
    {
        /// <summary>
        /// AddOrUpdate and Delete each call Commit on this after their repository call.
        /// </summary>
        private readonly IUnitOfWork unitOfWork;
        private readonly IRelevanceRepository relRepository;
        private readonly IResourceRepository resRepository;
        private readonly ICategoryRepository categoryRepository;
        /// <summary>
        /// Builds a per-user object whose GetResources supplies the starting set for Load and
        /// LoadWithAccess, so neither reads the resource repository directly.
        /// </summary>
        private readonly IAuthoriseFactory authoriseFactory;

        public ResourceManagerService(IUnitOfWork unitOfWork, IRelevanceRepository relRepository, IResourceRepository resRepository, ICategoryRepository   categoryRepository,IAuthoriseFactory authoriseFactory)
        {
            this.unitOfWork = unitOfWork;
            this.relRepository = relRepository;
            this.resRepository = resRepository;
            this.categoryRepository = categoryRepository;
            this.authoriseFactory = authoriseFactory;
        }

        public void AddOrUpdate(Resource model)
        {
            // Only an empty Id marks a new resource; a null or any other Id goes to Update.
            if(model.Id==string.Empty)
            {
                resRepository.Add(model);
            }
            else
            {
                resRepository.Update(model);
            }
            // Nothing is saved until this commit, which covers the add or the update.
            unitOfWork.Commit();
        }

        public void Delete(string[] ids)
        {
            // Removes every resource whose Id is in ids. An empty array matches nothing, but
            // Commit still runs.
            resRepository.Delete(u => ids.Contains(u.Id));
            unitOfWork.Commit();
        }

        /// <summary>
        /// Returns an anonymous object for paging. The user's resources are fetched, optionally
        /// narrowed to a category subtree, ordered by SortNo, and then one page is cut from them.
        /// </summary>
        public object Load(string loginUser, string categoryId, int pageIndex, int pageSize)  //要检验当前逻辑用户权限与其关联的资源的权限
        {
            var bl = authoriseFactory.Create(loginUser);
            if (bl.GetResources().Any())
            {
                var allResources =bl.GetResources();   //已经获得的资源
                // An empty categoryId skips filtering, so all of the user's resources are paged.
                // Otherwise a resource is kept only when its TypeId is among the ids from
                // GetSubIds.
                if (categoryId != string.Empty)
                {
                    var subIds = categoryRepository.GetSubIds(categoryId);
                    allResources = allResources.Where(u => subIds.Contains(u.TypeId)).ToList();
                }
                // Checked again because the category filter can remove every resource, which falls
                // through to the zero result. Each row's CategoryName is looked up from the
                // categoryId argument, not from the row's TypeId, so all rows carry the same name.
                if (allResources.Any())
                {
                    // pageIndex is 1-based. With 23 resources and pageSize 10, totalpage is 3 and
                    // page 2 skips 10 and takes 10.
                    return new
                    {
                        total = allResources.Count(),
                        totalpage = (int)System.Math.Ceiling((double)allResources.Count() / pageSize),
                        data = from u in allResources.OrderBy(u => u.SortNo).Skip((pageIndex - 1) * pageSize).Take(pageSize)
                               select new { u.Id, u.Name, u.CascadeId, u.SortNo, u.Description, u.ParentId, u.AppId, u.AppName, u.TypeName, u.TypeId, u.Disable, u.ParentName,CategoryName=categoryRepository.GetCategoryName(categoryId) },
                        selectedpage = pageIndex
                    };
                }
            }
            // This result has no data member, only zero totals and the requested page.
            return new
            {
                total = 0,
                totalpage = 0,
                selectedpage = pageIndex
            };
        }

        /// <summary>
        /// Filters the user's resources like Load but without paging. Selected is true when a
        /// relevance record exists with Key equal to accessType, FirstId equal to firstId and
        /// SecondId equal to that resource's Id. For example, with accessType "X", resource "r1" is
        /// selected only if a record ("X", firstId, "r1") is found.
        /// </summary>
        public List<object> LoadWithAccess(string loginUser, string accessType, string firstId, string categoryId)
        {
            var bl = authoriseFactory.Create(loginUser);
            if (bl.GetResources().Any())
            {
                var allResources =bl.GetResources();   //已经获得的资源
                if (categoryId != string.Empty)
                {
                    var subIds = categoryRepository.GetSubIds(categoryId.ToString());
                    allResources = allResources.Where(u => subIds.Contains(u.TypeId)).ToList();
                }
                if (allResources.Any())
                {
                    return allResources.Select(u =>
                        (object)new
                        {
                            u.Id,
                            u.Name,
                            u.Description,
                            Selected = relRepository.Get(_u=>_u.Key==accessType&&_u.FirstId==firstId&&_u.SecondId==u.Id)!=null
                        }
                        ).ToList();
                }
            }
            // An empty list, not null, is returned when the user has no resources or the category
            // filter removes them all.
            return new List<object>();
        }

        public List<Resource> LoadAll()
        {
            // Unlike Load, this is not limited to a user's authorised resources or to a category.
            return resRepository.GetAll().ToList();
        }

        public Resource Get(string id)
        {
            // Never returns null; an unknown id gives an empty Resource.
            return resRepository.Get(u=>u.Id==id) ?? new Resource();
        }

        public int GetResourceCntInOrg(string categoryId)
        {
            var resCount = resRepository.GetAll().Count();
            // An empty categoryId counts every resource; otherwise only resources under the ids
            // from GetSubIds are counted.
            if (categoryId!=string.Empty)
            {
                var cats = categoryRepository.GetSubIds(categoryId);
                // This replaces the total from above with the repository's own count over the
                // subtree ids.
                resCount = resRepository.GetResourceCntInOrgs(cats.ToArray());
            }
            return resCount;
        }
    }
}
