/*
 * Provides listing, filtering, paging and counting of Machines records, on top of plain create,
 * read, update and delete. Each write goes to the repository and is committed at once through Save
 * and the unit of work. The two paged listings apply the same rules: the group and AccessUserID
 * filters, an optional keyword, the regState mapping, a single chosen sort and 1-based paging.
 * GetListByPaging runs against the repository's Table. GetListByPagingByMonitor runs in memory
 * over a list the caller passes in. The count methods query Table directly for group totals and
 * for machines in given states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Manage.Model.Models;
using Manage.Data.Repository;
using Manage.Data.Infrastructure;

namespace Manage.Service
{
    public class MachinesService : IMachinesService
    {
        private readonly IMachinesRepository machinesRepository;
        private readonly IUnitOfWork unitOfWork;

        public MachinesService(IMachinesRepository machinesRepository, IUnitOfWork unitOfWork)
        {
            this.machinesRepository = machinesRepository;
            this.unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Add, Update and Delete(int) each call Save right after the repository call, so every
        /// change is committed on its own.
        /// </summary>
        public void Add(Machines model)
        {
            this.machinesRepository.Add(model);
            this.Save();
        }

        public void Delete(int id)
        {
            // The entity is loaded first because the repository's Delete takes an entity rather
            // than an id.
            var model = this.machinesRepository.GetById(id);

            this.machinesRepository.Delete(model);
            this.Save();
        }

        public Machines Get(int id)
        {

            return this.machinesRepository.GetById(id);
        }

        public IEnumerable<Machines> GetList()
        {

            return this.machinesRepository.GetAll();
        }

        public void Update(Machines model)
        {
            this.machinesRepository.Update(model);
            this.Save();
        }

        /// <summary>
        /// 分页按条件
        /// </summary>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">页大小</param>
        /// <returns></returns>
        public IEnumerable<Machines> GetListByPaging(int pageIndex, int pageSize, int groupId, int regState, string userId, string keyword, string orderName = "", string orderMode = "", string orderPowerState = "", string orderReg = "", string orderUserName = "",string orderConnectionUser="")
        {
            // The result of TryParse is ignored: when userId is not a valid Guid, guid keeps its
            // default value and the owner filter below still runs with it.
            Guid guid;
            Guid.TryParse(userId, out guid);
            // Filters and ordering are composed onto Table, and nothing runs until ToList at the
            // end, so every condition added here becomes part of one query.
            var query = machinesRepository.Table;
           // Every result must belong to the group and to the given user; the keyword and regState
           // filters only narrow this set further.
           query = query.Where(m => m.DesktopGroupUid == groupId && m.AccessUserID==guid);
            if (!string.IsNullOrEmpty(keyword))
            {
                // The keyword search uses _MachineName, while the name sort below uses
                // HostedMachineName.
                query = query.Where(m => m._MachineName.Contains(keyword));
            }
            // A regState of 0 keeps rows with RegistrationState 0, and a regState of 1 keeps
            // RegistrationState 2. Any other regState, such as -1, adds no filter and returns
            // every state.
            if (regState == 0)
            {
                query = query.Where(m => m.RegistrationState == 0);
            }
            else if (regState == 1)
            {
                query = query.Where(m => m.RegistrationState == 2);
            }
            
            // Only the first non-empty sort parameter is used, checked in the order name, mode,
            // power state, registration, session user, connection time; the rest are ignored. A
            // value of exactly "asc" sorts ascending; any other non-empty value, including "ASC",
            // sorts descending.
            if (!string.IsNullOrEmpty(orderName))
            {
                if (orderName == "asc")
                {
                    query = query.OrderBy(m => m.HostedMachineName);
                }
                else
                {
                    query = query.OrderByDescending(m => m.HostedMachineName);
                }
            }
            else if (!string.IsNullOrEmpty(orderMode))
            {
                if (orderMode == "asc")
                {
                    query = query.OrderBy(m => m.InMaintenanceMode);
                }
                else
                {
                    query = query.OrderByDescending(m => m.InMaintenanceMode);
                }
            }
            else if (!string.IsNullOrEmpty(orderPowerState))
            {
                if (orderPowerState == "asc")
                {
                    query = query.OrderBy(m => m.PowerState);
                }
                else
                {
                    query = query.OrderByDescending(m => m.PowerState);
                }
            }
            else if (!string.IsNullOrEmpty(orderReg))
            {
                if (orderReg == "asc")
                {
                    query = query.OrderBy(m => m.RegistrationState);
                }
                else
                {
                    query = query.OrderByDescending(m => m.RegistrationState);
                }
            }
            else if (!string.IsNullOrEmpty(orderUserName))
            {
                if (orderUserName == "asc")
                {
                    query = query.OrderBy(m => m._SessionUserName);
                }
                else
                {
                    query = query.OrderByDescending(m => m._SessionUserName);
                }
            }
            else if (!string.IsNullOrEmpty(orderConnectionUser)) {
                // orderConnectionUser sorts by LastConnectionTime, not by a user field.
                if (orderConnectionUser == "asc")
                {
                    query = query.OrderBy(m => m.LastConnectionTime);
                }
                else
                {
                    query = query.OrderByDescending(m => m.LastConnectionTime);
                }
            }
            else
            {
                // With no sort parameter, rows default to ascending HostedMachineName, so Skip and
                // Take always work on an ordered sequence.
                query = query.OrderBy(m => m.HostedMachineName);
            }
            // pageIndex is 1-based: pageIndex 3 with pageSize 20 skips 40 rows and takes rows 41
            // to 60. ToList runs the query, so callers get a materialized list.
            return query.Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
        }
        /// <summary>
        /// 获取监视器分组信息
        /// </summary>
        /// <param name="lst"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="groupId"></param>
        /// <param name="regState"></param>
        /// <param name="userId"></param>
        /// <param name="keyword"></param>
        /// <param name="orderName"></param>
        /// <param name="orderMode"></param>
        /// <param name="orderPowerState"></param>
        /// <param name="orderReg"></param>
        /// <param name="orderUserName"></param>
        /// <returns></returns>
        public IEnumerable<Machines> GetListByPagingByMonitor(List<Machines> lst,int pageIndex, int pageSize, int groupId, int regState, string userId, string keyword, string orderName = "", string orderMode = "", string orderPowerState = "", string orderReg = "", string orderUserName = "", string orderConnectionUser = "")
        {
            Guid guid;
            Guid.TryParse(userId, out guid);
            // The repository is not used here; the caller's list is filtered in memory, so
            // Contains on _MachineName below is a case-sensitive ordinal match.
            var query = lst.Where(u => u.AccessUserID==guid);
            query = query.Where(m => m.DesktopGroupUid == groupId && m.AccessUserID == guid);
            if (!string.IsNullOrEmpty(keyword))
            {
                query = query.Where(m => m._MachineName.Contains(keyword));
            }
            if (regState == 0)
            {
                query = query.Where(m => m.RegistrationState == 0);
            }
            else if (regState == 1)
            {
                query = query.Where(m => m.RegistrationState == 2);
            }

            // Same sort priority as GetListByPaging: the first non-empty order parameter wins, and
            // anything but "asc" means descending.
            if (!string.IsNullOrEmpty(orderName))
            {
                if (orderName == "asc")
                {
                    query = query.OrderBy(m => m.HostedMachineName);
                }
                else
                {
                    query = query.OrderByDescending(m => m.HostedMachineName);
                }
            }
            else if (!string.IsNullOrEmpty(orderMode))
            {
                if (orderMode == "asc")
                {
                    query = query.OrderBy(m => m.InMaintenanceMode);
                }
                else
                {
                    query = query.OrderByDescending(m => m.InMaintenanceMode);
                }
            }
            else if (!string.IsNullOrEmpty(orderPowerState))
            {
                if (orderPowerState == "asc")
                {
                    query = query.OrderBy(m => m.PowerState);
                }
                else
                {
                    query = query.OrderByDescending(m => m.PowerState);
                }
            }
            else if (!string.IsNullOrEmpty(orderReg))
            {
                if (orderReg == "asc")
                {
                    query = query.OrderBy(m => m.RegistrationState);
                }
                else
                {
                    query = query.OrderByDescending(m => m.RegistrationState);
                }
            }
            else if (!string.IsNullOrEmpty(orderUserName))
            {
                if (orderUserName == "asc")
                {
                    query = query.OrderBy(m => m._SessionUserName);
                }
                else
                {
                    query = query.OrderByDescending(m => m._SessionUserName);
                }
            }
            else if (!string.IsNullOrEmpty(orderConnectionUser))
            {
                if (orderConnectionUser == "asc")
                {
                    query = query.OrderBy(m => m.LastConnectionTime);
                }
                else
                {
                    query = query.OrderByDescending(m => m.LastConnectionTime);
                }
            }
            else
            {
                query = query.OrderBy(m => m.HostedMachineName);
            }
            // Same 1-based paging as GetListByPaging, applied to the list after it has been
            // filtered and sorted in memory.
            return query.Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
        }
        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {
            // Commits pending repository changes through the unit of work; every write method in
            // this class calls this right after its repository call.
            this.unitOfWork.Commit();
        }
        /// <summary>
        /// 获取指定ID数
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public int GetRegisterNum(int groupId)
        {
            // Counts machines in the group with RegistrationState 2, the same state that regState
            // 1 selects in the listing methods.
            return machinesRepository.Table.Count(m => m.DesktopGroupUid == groupId && m.RegistrationState == 2);
        }
        /// <summary>
        /// 获取指定ID number
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public int GetOpenNum(int groupId)
        {
            // Counts machines in the group whose PowerState is 4.
            return machinesRepository.Table.Count(m => m.DesktopGroupUid == groupId && m.PowerState == 4);
        }
        /// <summary>
        /// 获取指定ID
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public int GetCount(int groupId)
        {
            // Counts every machine in the group, with no state, keyword or user filter.
            return machinesRepository.Table.Count(m => m.DesktopGroupUid == groupId);
        }
        /// <summary>
        /// 获取机器数量
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public int GetCount(int groupId,int regState,string keyword)
        {
            // Applies the group, keyword and regState filters of GetListByPaging but not its
            // AccessUserID filter, so this total covers every user's machines in the group.
            var query = machinesRepository.Table;

            query = query.Where(m => m.DesktopGroupUid == groupId);
            if (!string.IsNullOrEmpty(keyword))
            {
                query = query.Where(m => m._MachineName.Contains(keyword));
            }
            if (regState == 0)
            {
                query = query.Where(m => m.RegistrationState == 0);
            }
            else if (regState == 1)
            {
                query = query.Where(m => m.RegistrationState == 2);
            }
            return query.Count();
        }
    }
}
