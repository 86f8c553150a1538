/*
 * Implements INavigationService over a navigation repository and a unit of work. Add, Update and
 * both Delete forms stage a change and then commit it through Save. GetList(parentId) turns the
 * flat table into a depth-first list of everything under a parent, with each entry's depth written
 * into its Remark.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using Manage.Model.Models;

namespace Manage.Service
{
    public class NavigationService : INavigationService
    {
        private readonly INavigationRepository navigationRepository;
        private readonly IUnitOfWork unitOfWork;

        public NavigationService(INavigationRepository navigationRepository, IUnitOfWork unitOfWork)
        {
            this.navigationRepository = navigationRepository;
            this.unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Add
        /// </summary>
        /// <param name="model"></param>
        public void Add(Navigation model)
        {
            navigationRepository.Add(model);
            Save();
        }
        /// <summary>
        /// Delete
        /// </summary>
        /// <param name="id"></param>
        public void Delete(Int32 id)
        {
            Navigation m = navigationRepository.GetById(id);
            navigationRepository.Delete(m);
            Save();
        }
        /// <summary>
        /// Get
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Navigation Get(Int32 id)
        {
            return navigationRepository.GetById(id);
        }
        /// <summary>
        /// GetList
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Navigation> GetList()
        {
            return navigationRepository.GetAll();
        }
        /// <summary>
        /// GetList
        /// </summary>
        /// <param name="parentId">父ID</param>
        /// <returns></returns>
        public IEnumerable<Navigation> GetList(int parentId)
        {
            // Sorting once here fixes sibling order at every level, because GetChilds filters this
            // list with Where, which keeps source order: SortId ascending, then the higher Id
            // first on ties.
            var allList = navigationRepository.GetAll().OrderBy(m => m.SortId).ThenByDescending(m => m.Id).ToList();
            var newList = new List<Navigation>();
            // Starts at depth 0, and GetChilds raises it to 1 before tagging the direct children
            // of parentId.
            GetChilds(allList, newList, parentId, 0);
            return newList;
        }
        /// <summary>
        /// 递归
        /// </summary>
        /// <param name="list"></param>
        /// <param name="newList"></param>
        /// <param name="id"></param>
        /// <param name="layerNum"></param>
        private void GetChilds(IEnumerable<Navigation> list, ICollection<Navigation> newList, int id, int layerNum)
        {
            layerNum++;//层数加1
            // Walks depth-first in preorder: each child is added, then its whole subtree, then the
            // next sibling. For example, with parentId 0, root A with child B, and root C, the
            // result is A with Remark "1", B with "2", then C with "1". The full list is filtered
            // again at every level, and Remark is set on the returned objects themselves.
            foreach (var item in list.Where(m => m.ParentId == id))
            {
                item.Remark = layerNum.ToString();//层数
                newList.Add(item);
                GetChilds(list, newList, item.Id, layerNum);
            }
        }

        /// <summary>
        /// Update
        /// </summary>
        /// <param name="model"></param>
        public void Update(Navigation model)
        {
            navigationRepository.Update(model);
            Save();
        }
        /// <summary>
        /// Delete
        /// </summary>
        /// <param name="ids"></param>
        public void Delete(string[] ids)
        {
            // Each id string is parsed as Int32, and entries with that Id are removed. Save then
            // commits once for the whole batch.
            foreach (var s in ids)
            {
                int id;
                Int32.TryParse(s, out id);
                navigationRepository.Delete(m => m.Id == id);
            }
            Save();
        }

        public void Save()
        {
            unitOfWork.Commit();
        }

    }
}
