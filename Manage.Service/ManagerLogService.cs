/*
 * Stores and queries ManagerLog records through the log repository, committing each change through
 * the unit of work via Save. Reads filter on a substring of Username. The paged read orders
 * entries newest first by AddTime before handing the query to PagedList.
 */
namespace Manage.Service
{
    using System.Linq;
    using System.Collections.Generic;
    using Manage.Model.Models;
    using Manage.Data.Repository;
    using Manage.Data.Infrastructure;
    using Manage.Core.Common;

    public class ManagerLogService : IManagerLogService
    {
        private readonly IManagerLogRepository managerLogRepository;
        private readonly IUnitOfWork unitOfWork;

        public ManagerLogService(IManagerLogRepository managerLogRepository, IUnitOfWork unitOfWork)
        {
            this.managerLogRepository = managerLogRepository;
            this.unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Add, Update and Delete(int) each commit immediately through Save.
        /// </summary>
        public void Add(ManagerLog model)
        {
            this.managerLogRepository.Add(model);
            this.Save();
        }

        public void Delete(int id)
        {
            var model = this.managerLogRepository.GetById(id);

            this.managerLogRepository.Delete(model);
            this.Save();
        }

        public ManagerLog Get(int id)
        {

            return this.managerLogRepository.GetById(id);
        }

        public IEnumerable<ManagerLog> GetList()
        {

            return this.managerLogRepository.GetAll();
        }

        public void Update(ManagerLog model)
        {
            this.managerLogRepository.Update(model);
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
        /// 根据条件查询
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public IEnumerable<ManagerLog> GetList(string keyword)
        {
            // This is a substring match on Username, not an exact match.
            return this.managerLogRepository.GetMany(m => m.Username.Contains(keyword));
        }

        /// <summary>
        /// 批量删除用户
        /// </summary>
        /// <param name="ids"></param>
        public void Delete(string[] ids)
        {
            // Every id is deleted through the repository before a single Save at the end, so the
            // whole batch goes in one commit. An entry that fails int.TryParse is not skipped; it
            // reaches the delete with _id left at the default int value.
            foreach (string id in ids)
            {
                int _id;
                int.TryParse(id, out _id);
                this.managerLogRepository.Delete(m => m.Id == _id);
            }
            this.Save();
        }

        /// <summary>
        /// 分页获取
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public IPagedList<ManagerLog> GetListByPaging(int pageIndex, int pageSize, string keyword)
        {
            // The query is ordered by AddTime descending before paging, so the first page holds
            // the newest matching entries. PagedList receives the query itself, together with
            // pageIndex and pageSize.
            return new PagedList<ManagerLog>(this.managerLogRepository.Table.Where(m => m.Username.Contains(keyword)).OrderByDescending(m => m.AddTime), pageIndex, pageSize);
        }
    }
}
