/*
 * Manages roles and the ManagerRoleValue rows linked to them by RoleId, keeping both repositories
 * in step under one unit of work. Adding a role commits it before its values are attached.
 * Updating a role replaces all of its values. Batch deletion removes each role together with its
 * values, but leaves roles whose IsSys is 1 in place. The plain CRUD methods commit after each
 * change through Save.
 */
using System.Collections.Generic;
using System.Linq;
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using Manage.Model.Models;

namespace Manage.Service
{
    public class ManagerRoleService : IManagerRoleService
    {
        private readonly IManagerRoleRepository managerRoleRepository;
        private readonly IManagerRoleValueRepository managerRoleValueRepository;
        private readonly IUnitOfWork unitOfWork;

        public ManagerRoleService(IManagerRoleRepository managerRoleRepository, IManagerRoleValueRepository managerRoleValueRepository, IUnitOfWork unitOfWork)
        {
            this.managerRoleRepository = managerRoleRepository;
            this.managerRoleValueRepository = managerRoleValueRepository;
            this.unitOfWork = unitOfWork;
        }

        public void Add(ManagerRole model)
        {
            this.managerRoleRepository.Add(model);
            this.Save();
        }

        public void Delete(int id)
        {
            var model = this.managerRoleRepository.GetById(id);

            this.managerRoleRepository.Delete(model);
            this.Save();
        }

        public ManagerRole Get(int id)
        {

            return this.managerRoleRepository.GetById(id);
        }

        public IEnumerable<ManagerRole> GetList()
        {

            return this.managerRoleRepository.GetAll();
        }

        public void Update(ManagerRole model)
        {
            this.managerRoleRepository.Update(model);
            this.Save();
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {
            this.unitOfWork.Commit();
        }

        /// <summary>
        /// 添加角色
        /// </summary>
        /// <param name="model"></param>
        /// <param name="list"></param>
        public void Add(ManagerRole model, IEnumerable<ManagerRoleValue> list)
        {
            // The role is committed before the loop, so the model.Id copied into each value's
            // RoleId comes from the saved role.
            this.managerRoleRepository.Add(model);
            this.Save();
            foreach (var item in list)
            {
                item.RoleId = model.Id;
                this.managerRoleValueRepository.Add(item);
            }
            // The values go in a second commit; with an empty list, only the role is saved and it
            // has no values.
            this.Save();
        }

        /// <summary>
        /// 修改角色
        /// </summary>
        /// <param name="model"></param>
        /// <param name="list"></param>
        public void Update(ManagerRole model, IEnumerable<ManagerRoleValue> list)
        {
            // Values are replaced rather than merged. Every existing value for the role is deleted
            // and committed first, then the role is updated, then the list is added, each step in
            // its own commit.
            this.managerRoleValueRepository.Delete(m => m.RoleId == model.Id);
            this.Save();
            this.managerRoleRepository.Update(model);
            this.Save();
            foreach (var item in list)
            {
                item.RoleId = model.Id;
                this.managerRoleValueRepository.Add(item);
            }
            this.Save();
        }

        /// <summary>
        /// Roles with IsSys 1 are skipped. An id whose lookup returns null is not skipped, and its
        /// deletes still run. All deletions share one Save at the end.
        /// </summary>
        public void Delete(string[] ids)
        {
            foreach (string id in ids)
            {
                int _id;
                int.TryParse(id, out _id);
                var managerRole = this.managerRoleRepository.GetById(_id);
                if (managerRole != null && managerRole.IsSys == 1)
                {
                    continue;
                }
                this.managerRoleRepository.Delete(m => m.Id == _id);
                // The role's values are deleted along with it, so no ManagerRoleValue is left with
                // a RoleId that points at a removed role.
                this.managerRoleValueRepository.Delete(m => m.RoleId == _id);
            }
            this.Save();
        }

        /// <summary>
        /// 模糊查询
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public IEnumerable<ManagerRole> GetList(string keyword)
        {
            // This is a substring match on RoleName.
            return this.managerRoleRepository.GetMany(m => m.RoleName.Contains(keyword));
        }
    }
}
