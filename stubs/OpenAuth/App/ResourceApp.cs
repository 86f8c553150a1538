// Stand-in for the permission library's OpenAuth.App.ResourceApp (no registry serves the library):
// hands on to Manage.Service's ResourceManagerService and the Resource repository.
using System.Collections.Generic;
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using Manage.Model.Models;
using Manage.Service;

namespace OpenAuth.App
{
    public class ResourceApp
    {
        private readonly IResourceManagerService resourceManagerService;
        private readonly IResourceRepository resRepository;
        private readonly IUnitOfWork unitOfWork;

        public ResourceApp(IResourceManagerService resourceManagerService, IResourceRepository resRepository, IUnitOfWork unitOfWork)
        {
            this.resourceManagerService = resourceManagerService;
            this.resRepository = resRepository;
            this.unitOfWork = unitOfWork;
        }

        /// <summary>Adds the resource under the id it carries.</summary>
        public void Add(Resource resource)
        {
            resRepository.Add(resource);
            unitOfWork.Commit();
        }

        /// <summary>Every resource.</summary>
        public List<Resource> AllTypes()
        {
            return resourceManagerService.LoadAll();
        }
    }
}
