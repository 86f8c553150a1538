/*
 * Implements IServiceService as plain CRUD over a service repository. Reads return the repository
 * results directly. Add, Update and Delete each stage the change and then call Save, which commits
 * through the injected unit of work.
 */
using System;
using System.Collections.Generic;
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using Manage.Model.Models;

namespace Manage.Service
{
    public class ServiceService : IServiceService
    {
        private readonly IServiceRepository serviceRepository;
        private readonly IUnitOfWork unitOfWork;
        public ServiceService(IServiceRepository serviceRepository, IUnitOfWork unitOfWork)
        {
            this.serviceRepository = serviceRepository;
            this.unitOfWork = unitOfWork;
        }

        public void Add(Manage.Model.Models.Service model)
        {
            serviceRepository.Add(model);
            Save();
        }
        /// <summary>
        /// Looks the entity up by id first and hands that instance to the repository's Delete
        /// before committing.
        /// </summary>
        public void Delete(Int32 id)
        {
            Manage.Model.Models.Service m = serviceRepository.GetById(id);
            serviceRepository.Delete(m);
            Save();
        }

        public Manage.Model.Models.Service Get(Int32 id)
        {
            return serviceRepository.GetById(id);
        }

        public IEnumerable<Manage.Model.Models.Service> GetList()
        {
            return serviceRepository.GetAll();
        }

        public void Update(Manage.Model.Models.Service model)
        {
            serviceRepository.Update(model);
            Save();
        }

        public void Save()
        {
            unitOfWork.Commit();
        }

    }
}
