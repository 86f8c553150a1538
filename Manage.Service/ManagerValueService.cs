/*
 * Provides plain CRUD for ManagerValue records through their repository. Each Add, Update and
 * Delete is committed at once through Save and the unit of work. Reads go straight to the
 * repository with no filtering.
 */
namespace Manage.Service
{
    using System.Collections.Generic;
    using Manage.Model.Models;
    using Manage.Data.Repository;
    using Manage.Data.Infrastructure;
    public class ManagerValueService : IManagerValueService
    {
        private readonly IManagerValueRepository managerValueRepository;
        private readonly IUnitOfWork unitOfWork;

        public ManagerValueService(IManagerValueRepository managerValueRepository, IUnitOfWork unitOfWork)
        {
            this.managerValueRepository = managerValueRepository;
            this.unitOfWork = unitOfWork;
        }

        public void Add(ManagerValue model)
        {
            this.managerValueRepository.Add(model);
            this.Save();
        }

        public void Delete(int id)
        {
            // The record is fetched first because the repository deletes by entity, and Save then
            // commits the removal immediately.
            var model = this.managerValueRepository.GetById(id);

            this.managerValueRepository.Delete(model);
            this.Save();
        }

        public ManagerValue Get(int id)
        {

            return this.managerValueRepository.GetById(id);
        }

        public IEnumerable<ManagerValue> GetList()
        {

            return this.managerValueRepository.GetAll();
        }

        public void Update(ManagerValue model)
        {
            this.managerValueRepository.Update(model);
            this.Save();
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {
            // This is the only place the class commits; every write method above ends by calling
            // it.
            this.unitOfWork.Commit();
        }
    }
}
