/*
 * Declares the DesktopGroup contract: CRUD keyed by Int32 and Save, a paged keyword listing of
 * DesktopGroupView, per-user listings of UserDesktopGroupView, and a description lookup for one
 * user and group. Each listing reports a total through an out count. GetListByUserIdNew takes no
 * paging or keyword arguments but still reports one.
 */
using Manage.Model.Models;
using Manage.Model.View;
using System;
using System.Collections.Generic;
 
 

namespace Manage.Service
{
    public interface IDesktopGroupService
    {
        DesktopGroup Get(Int32 id);
        IEnumerable<DesktopGroup> GetList();
        void Add(DesktopGroup model);
        void Delete(Int32 id);
        void Update(DesktopGroup model);

        IEnumerable<DesktopGroupView> GetListByPaging(int pageIndex, int pageSize, String keyword, out int count);

        IEnumerable<UserDesktopGroupView> GetListByUserId(int pageIndex,int pageSize,string userId,String keyword,out int count);
        IEnumerable<UserDesktopGroupView> GetListByUserIdNew(string userId, out int count);

        String SelectDesc(String userId, int groupId);
        void Save();
    }
}
