/*
 * Reads and writes ManagerRoleValue rows through their repository only. Unlike the other services,
 * it holds no unit of work and none of its methods commit, so this class does not itself persist
 * Add, Update or Delete.
 */
namespace Manage.Service
{
    using System.Collections.Generic;
    using System.Linq;
    using Manage.Model.Models;
    using Manage.Data.Repository;

    public class ManagerRoleValueService : IManagerRoleValueService
    {
        private readonly IManagerRoleValueRepository managerRoleValueRepository;

        public ManagerRoleValueService(IManagerRoleValueRepository managerRoleValueRepository)
        {
            this.managerRoleValueRepository = managerRoleValueRepository;
        }

        public void Add(ManagerRoleValue model)
        {
            this.managerRoleValueRepository.Add(model);
        }

        public void Delete(int id)
        {
            // The entity is loaded first because the repository deletes by entity; no commit
            // follows.
            var model = this.managerRoleValueRepository.GetById(id);

            this.managerRoleValueRepository.Delete(model);
        }

        public ManagerRoleValue Get(int id)
        {

            return this.managerRoleValueRepository.GetById(id);
        }

        public IEnumerable<ManagerRoleValue> GetList()
        {

            return this.managerRoleValueRepository.GetAll();
        }

        /// <summary>
        /// 根据角色ID获取角色值
        /// </summary>
        /// <param name="roleId"></param>
        /// <returns></returns>
        public IEnumerable<ManagerRoleValue> GetList(int roleId)
        {
            // ToList runs the query now, so the caller gets a fixed list of every value whose
            // RoleId equals roleId.
            return this.managerRoleValueRepository.GetMany(m => m.RoleId == roleId).ToList();
        }

        public void Update(ManagerRoleValue model)
        {
            this.managerRoleValueRepository.Update(model);
        }
    }
}
