/*
 * Manages desktop groups through the repository and unit of work: Add, Delete and Update commit at
 * once. The list methods pair a list of view rows with a count. Each listing makes two repository
 * calls, one for the rows and one for the count, so the count covers all matches for the filter
 * rather than the size of the returned page.
 */
using System.Collections.Generic;
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using Manage.Model.Models;
using Manage.Model.View;

namespace Manage.Service
{
    public class DesktopGroupService : IDesktopGroupService
    {
        private readonly IDesktopGroupRepository desktopGroupRepository;
        private readonly IUnitOfWork unitOfWork;

        public DesktopGroupService(IDesktopGroupRepository desktopGroupRepository, IUnitOfWork unitOfWork)
        {
            this.desktopGroupRepository = desktopGroupRepository;
            this.unitOfWork = unitOfWork;
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        public void Add(DesktopGroup model)
        {
            desktopGroupRepository.Add(model);
            Save();
        }

        /// <summary>
        /// 删除
        /// </summary>
        public void Delete(int id)
        {
            // Delete loads through GetById, whereas Get below matches on Uid.
            var model = desktopGroupRepository.GetById(id);
            desktopGroupRepository.Delete(model);            
            Save();
        }

        /// <summary>
        /// 根据Id获取
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DesktopGroup Get(int id)
        {
            // Looks up by the Uid property rather than through GetById, and returns whatever the
            // repository's Get yields when nothing matches.
            return desktopGroupRepository.Get(m=>m.Uid==id);
        }

        public IEnumerable<DesktopGroup> GetList()
        {
            return desktopGroupRepository.GetAll();
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="model"></param>
        public void Update(DesktopGroup model)
        {
            desktopGroupRepository.Update(model);
            Save();            
        }


        public IEnumerable<DesktopGroupView> GetListByPaging(int pageIndex, int pageSize, string keyword, out int count)
        {
            // The last argument is passed as an empty string in every list call here.
            var list = desktopGroupRepository.SelectList(pageIndex, pageSize, keyword, "");
            // count covers every group matching keyword, not just the rows on this page.
            count = desktopGroupRepository.SelectCount(keyword);
            return list;
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {            
            unitOfWork.Commit();
        }

        public IEnumerable<UserDesktopGroupView> GetListByUserId(int pageIndex, int pageSize, string userId, string keyword, out int count)
        {
            var list = desktopGroupRepository.SelectListByUser(pageIndex, pageSize, userId, keyword, "");
            // Argument order differs: the count method takes keyword before userId, while the list
            // method takes userId before keyword.
            count = desktopGroupRepository.SelectCountByUser(keyword, userId);
            return list;
        }

        public IEnumerable<UserDesktopGroupView> GetListByUserIdNew(string userId, out int count)
        {
            var list = desktopGroupRepository.SelectListByUserNew(userId);
            // The count uses an empty keyword, matching the unfiltered list returned by
            // SelectListByUserNew.
            count = desktopGroupRepository.SelectCountByUser("", userId);
            return list;
        }


        public string SelectDesc(string userId, int groupId)
        {
            // Passes straight through to the repository with no checks on userId or groupId.
            return desktopGroupRepository.SelectDesc(userId, groupId);
        }
    }
}
