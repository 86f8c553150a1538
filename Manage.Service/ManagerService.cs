/*
 * Handles manager accounts: CRUD with a commit after each change, lookups by username, login
 * checks, and paged listing handed to the repository. Login succeeds only for an account whose
 * Username and Password both match exactly and whose IsLock is 0. Batch deletion always skips the
 * account named "admin".
 */
using System.Collections.Generic;
using System.Linq;
using Manage.Model.Models;
using Manage.Data.Repository;
using Manage.Data.Infrastructure;
namespace Manage.Service
{
    public class ManagerService: IManagerService
    {
        private readonly IManagerRepository managerRepository;
        private readonly IUnitOfWork unitOfWork;
        public ManagerService(IManagerRepository managerRepository, IUnitOfWork unitOfWork)
        {
            this.managerRepository = managerRepository;
            this.unitOfWork = unitOfWork;
        }

        public void Add(Manager model)
        {
            this.managerRepository.Add(model);
            this.Save();
        }

        /// <summary>
        /// 批量删除用户
        /// </summary>
        /// <param name="ids"></param>
        public void Delete(string[] ids)
        {
            // Each id is looked up so the "admin" account can be skipped. Other ids, including
            // ones with no matching record, go on to the delete, and one Save commits the whole
            // batch.
            foreach (string id in ids)
            {
                int _id;
                int.TryParse(id, out _id);
                var model = this.managerRepository.GetById(_id);
                if (model != null && model.Username == "admin")
                {
                    continue;
                }
                this.managerRepository.Delete(m => m.Id == _id);
            }
            this.Save();
        }

        public void Delete(int id)
        {
            var model = this.managerRepository.GetById(id);

            this.managerRepository.Delete(model);
            this.Save();
        }

        /// <summary>
        /// 根据用户名查询用户
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public Manager Get(string username)
        {
            // This is an exact Username match, unlike the substring searches in the log and role
            // services.
            return this.managerRepository.Get(m => m.Username == username);
        }

        public Manager Get(int id)
        {
            return this.managerRepository.GetById(id);
        }

        public IEnumerable<Manager> GetList()
        {
            return this.managerRepository.GetAll();
        }

        public IEnumerable<Manager> GetListByPaging(int pageIndex, int pageSize, System.Func<Manager, string> orderName, string sortOrder, System.Func<Manager, bool> exp, out int count)
        {
            // Ordering, filtering, paging and the total count are all handled by the repository;
            // this method only passes the arguments through and returns its result.
            return this.managerRepository.GetListByPaging(pageIndex, pageSize, orderName, sortOrder, exp, out count);
        }

        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="password">密码</param>
        /// <returns></returns>
        public Manager Login(string username, string password)
        {
            // Password is compared by plain equality with the stored value, so the caller must
            // pass it in the same form as it is stored. A locked account (IsLock not 0) fails this
            // predicate just as a wrong password does.
            return this.managerRepository.Get(m => m.Username == username && m.Password == password && m.IsLock == 0);
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void Save()  
        {
            this.unitOfWork.Commit();
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model"></param>
        public void Update(Manager model)
        {
            this.managerRepository.Update(model);
            this.Save();
        }

        /// <summary>
        /// 判断用户是否存在
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public bool ExistUsername(string username)
        {
            // Any stops at the first match, so this checks whether the username exists without
            // loading accounts.
            return this.managerRepository.Table.Any(m => m.Username == username);
        }
    }
}
