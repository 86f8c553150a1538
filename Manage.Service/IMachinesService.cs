/*
 * Declares the Machines contract: CRUD keyed by Int32 and Save, paged listing filtered by group,
 * registration state, user id and keyword with six order strings, and per-group register, open and
 * total counts.
 */
using Manage.Model.Models;
using Manage.Model.View;
using System;
using System.Collections.Generic;

namespace Manage.Service
{
    public interface IMachinesService
    {

        Machines Get(Int32 id);
        IEnumerable<Machines> GetList();

        void Add(Machines model);

        void Delete(Int32 id);

        void Update(Machines model);

        IEnumerable<Machines> GetListByPaging(int pageIndex, int pageSize, int groupId, int regState, String userId, String keyword,
            String orderName = "",
            String orderMode = "",
            String orderPowerState = "",
            String orderReg = "",
            String orderUserName = "",
            String orderConnectionUser = "");

        /// <summary>
        /// Takes the same filters and optional order strings as GetListByPaging, but the caller
        /// also passes a Machines list, lst, as the first argument.
        /// </summary>
        IEnumerable<Machines> GetListByPagingByMonitor(List<Machines> lst, int pageIndex, int pageSize, int groupId, int regState, String userId, String keyword,
          String orderName = "",
          String orderMode = "",
          String orderPowerState = "",
          String orderReg = "",
          String orderUserName = "",
          String orderConnectionUser = "");

        int GetRegisterNum(int groupId);
        int GetOpenNum(int groupId);
        int GetCount(int groupId);

        /// <summary>
        /// This overload takes regState and keyword beside groupId, while the one-argument GetCount
        /// takes the group id alone.
        /// </summary>
        int GetCount(int groupId,int regState,String keyword);

        void Save();
    }
}
