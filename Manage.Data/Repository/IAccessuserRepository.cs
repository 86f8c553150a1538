/*
 * Declares Accessuser queries for counting, paged listing and statistics, filtered by keyword and
 * province plus optional string flags. The ForRowControl variants also take account, user id, role
 * and organization arrays to narrow the rows. GetRowControlDataId takes the user id, roles and
 * orgs and returns a list of ids.
 */
using Manage.Data.Infrastructure;
using Manage.Model.Models;
using Manage.Model.View;
using System;
using System.Collections.Generic;

namespace Manage.Data.Repository
{
    /// <summary>
    /// 用户访问仓储接口
    /// </summary>
    public interface IAccessuserRepository : IRepository<Accessuser>
    {
        /// <summary>
        /// 获取分页总数
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="province"></param>
        /// <param name="shcoolstatus">学校编号</param>
        /// <param name="concurrency">并发是否可超出</param>
        /// <param name="nodesktop">可使用桌面小于6个</param>
        /// <param name="shutdown">已关机用户</param>
        /// <param name="norigster">未登录的用户</param>
        /// <param name="havesession">有登录没有退出的用户</param>
        /// <param name="haveException">IP为空，Desktopname为空，Project为空</param>
        /// <returns></returns>
        int SelectCount(string keyword, string province, string shcoolstatus = "", string concurrency = "", string nodesktop = "", string shutdown = "", string norigster = "", string havesession = "", string haveException = "");
        int SelectCountForRowControl(string keyword, string province, string account, string userid, string[] Roles, string[] Orgs, string shcoolstatus = "", string concurrency = "", string nodesktop = "", string shutdown = "", string norigster = "", string havesession = "", string haveException = "");
        List<SimpleModel> StatisticsList(string province);
        List<AccessuserView> StatisticsList(int pageIndex, int pageSize, string keyword, string province, string orderby = "");
        /// <summary>
        /// Overload rule example: StatisticsList(1, 10, "k", "p", "x") binds to the shorter
        /// overload above with "x" as orderby, because C# prefers a candidate that needs no omitted
        /// optional parameters; to set shcoolstatus or other flags, use named arguments or pass
        /// more arguments.
        /// </summary>
        List<AccessuserView> StatisticsList(int pageIndex, int pageSize, string keyword, string province, string shcoolstatus = "", string concurrency = "", string nodesktop = "", string shutdown = "", string norigster = "", string havesession = "", string haveException = "", string orderby = "");
        List<AccessuserView> StatisticsListForRowControl(int pageIndex, int pageSize, string keyword,string account,string userid,string[] Roles ,string[] Orgs, string province, string orderby = "");
        /// <summary>
        /// The same rule applies here: a ninth positional string goes to orderby in the shorter
        /// overload above, so pass the filter flags by name or supply more arguments.
        /// </summary>
        List<AccessuserView> StatisticsListForRowControl(int pageIndex, int pageSize, string keyword, string account, string userid, string[] Roles, string[] Orgs, string province, string shcoolstatus = "", string concurrency = "", string nodesktop = "", string shutdown = "", string norigster = "", string havesession = "", string haveException = "", string orderby = "");
        List<AccessuserNewView> StatisticsListNew(string province);
        List<AccessuserLoadViewModel> GetDataForLoad(string name);
        List<AccessuserLoadView> StatisticsListLoad();
        bool DeleteRelationRecord(Guid id);
        bool DeleteRelationRecord(string ids);
        List<string> GetRowControlDataId(string userid, string[] Roles, string[] Orgs);
    }
}
