// Stand-in for the permission library's OpenAuth.App.ResourceItemApp (no registry serves the
// library): the ResourceItem rows (who may do what with a resource) through Manage.Data.
using System.Collections.Generic;
using System.Linq;
using Manage.Data.Infrastructure;
using Manage.Model.Models;
using OpenAuth.App.Request;
using OpenAuth.App.Response;

namespace OpenAuth.App
{
    public class ResourceItemApp
    {
        private readonly IRepository<ResourceItem> repository;
        private readonly IUnitOfWork unitOfWork;

        public ResourceItemApp(IRepository<ResourceItem> repository, IUnitOfWork unitOfWork)
        {
            this.repository = repository;
            this.unitOfWork = unitOfWork;
        }

        public List<ResourceItem> GetAllByResourceId(string resourceId)
        {
            return repository.GetMany(u => u.ResourceId == resourceId).ToList();
        }

        public void Add(ResourceItem obj)
        {
            repository.Add(obj.WithId());
            unitOfWork.Commit();
        }

        public void Update(ResourceItem obj)
        {
            repository.Update(obj);
            unitOfWork.Commit();
        }

        public void Delete(string[] ids)
        {
            repository.Delete(u => ids.Contains(u.Id));
            unitOfWork.Commit();
        }

        /// <summary>One page of the items of request.ResourceId (of all resources when empty), newest first.</summary>
        public TableData Load(QueryResourceItemListReq request)
        {
            var items = repository.GetAll();
            if (!string.IsNullOrEmpty(request.ResourceId))
            {
                items = items.Where(u => u.ResourceId == request.ResourceId);
            }
            var list = items.OrderByDescending(u => u.CreateTime).ToList();
            return new TableData
            {
                count = list.Count,
                data = list.Skip((request.page - 1) * request.limit).Take(request.limit).ToList()
            };
        }
    }
}
