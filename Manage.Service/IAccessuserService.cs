/*
 * Declares the contract for Accessuser records keyed by Guid: CRUD plus Save, paged listing,
 * statistics views and counts, username checks, bulk delete and version updates. Many members come
 * in pairs. There is a plain form and a ForRowControl form that also takes a user id and Roles and
 * Orgs arrays. There is also a short and a long StatisticsList overload, where the long one adds
 * seven filter strings. Paged members return one page and report a total through an out int count.
 */
using System;
using System.Collections.Generic;
using Manage.Model;
using Manage.Model.Models;
using Manage.Model.View;


namespace Manage.Service
{
    public interface IAccessuserService
    {
        Accessuser Get(Guid id);
        IEnumerable<Accessuser> GetList();
        void Add(Accessuser model);
        void Delete(Guid id);
        void Update(Accessuser model);
        /// <summary>
        /// The five order strings are required here, unlike the StatisticsList family, where every
        /// order parameter defaults to an empty string.
        /// </summary>
        IEnumerable<Accessuser> GetListByPaging(int pageIndex, int pageSize, String keyword, out int count, String orderUnitName, String orderAddress, String orderVersion, String orderCustomName, String orderTechnicalPerson);

        /// <summary>
        /// Takes the same paging, keyword and order arguments as GetListByPaging, but inserts
        /// userid, Roles and Orgs between count and the order strings, so positional calls must
        /// follow this order.
        /// </summary>
        IEnumerable<Accessuser> GetListByPagingForRowControl(int pageIndex, int pageSize, String keyword, out int count, String userid, String[] Roles, String[] Orgs, string orderUnitName, string orderAddress, string orderVersion, string orderCustomName, string orderTechnicalPerson);

        IEnumerable<AccessuserLoadViewModel> GetListByLoad(String name);

        List<SimpleModel> StatisticsList(String Province);

        /// <summary>
        /// A call with only the four leading arguments binds here. For example, StatisticsList(1,
        /// 10, k, p, x) picks this overload with x as orderName, because the longer overload needs
        /// eleven arguments before its defaults.
        /// </summary>
        IEnumerable<AccessuserView> StatisticsList(int pageIndex, int pageSize, string keyword, String province,string orderName="", string orderConcurrencyNum = "", string orderDesktopNum = "", string orderOpenNum = "", string orderRegisterNum = "", string orderNotRegisterNum = "", string orderCloseNum = "", string orderSessionNum = "", string orderLastActivityTime = "", string orderOnlineState = "", string orderIsException = "");
        IEnumerable<AccessuserView> StatisticsList(int pageIndex, int pageSize, String keyword, String province, String shcoolstatus, String concurrency, String nodesktop, String shutdown, String norigster, String havesession, String haveException, string orderName = "", string orderConcurrencyNum = "", string orderDesktopNum = "", string orderOpenNum = "", string orderRegisterNum = "", string orderNotRegisterNum = "", string orderCloseNum = "", string orderSessionNum = "", string orderLastActivityTime = "", string orderOnlineState = "", string orderIsException = "");

        /// <summary>
        /// Adds account, userid, Roles and Orgs before province. The next overload inserts the same
        /// seven filter strings after province.
        /// </summary>
        IEnumerable<AccessuserView> StatisticsListForRowControl(int pageIndex, int pageSize, string keyword, String account, String userid, String[] Roles, String[] Orgs, String province, string orderName = "", string orderConcurrencyNum = "", string orderDesktopNum = "", string orderOpenNum = "", string orderRegisterNum = "", string orderNotRegisterNum = "", string orderCloseNum = "", string orderSessionNum = "", string orderLastActivityTime = "", string orderOnlineState = "", string orderIsException = "");
        IEnumerable<AccessuserView> StatisticsListForRowControl(int pageIndex, int pageSize, String keyword, String account, String userid, String[] Roles, String[] Orgs, String province, String shcoolstatus, String concurrency, String nodesktop, String shutdown, String norigster, String havesession, String haveException, string orderName = "", string orderConcurrencyNum = "", string orderDesktopNum = "", string orderOpenNum = "", string orderRegisterNum = "", string orderNotRegisterNum = "", string orderCloseNum = "", string orderSessionNum = "", string orderLastActivityTime = "", string orderOnlineState = "", string orderIsException = "");

        IEnumerable<AccessuserNewView> StatisticsListNew(String province);

        IEnumerable<AccessuserLoadView> StatisticsListLoad();
        Boolean ExistUsername(String username);
        void Detach(Accessuser model);
        void Delete(String[] ids);

        /// <summary>
        /// Every filter string after province defaults to an empty string, so SelectCount(k, p)
        /// passes all seven filters as empty strings.
        /// </summary>
        int SelectCount(string keyword, String province, String shcoolstatus = "", String concurrency = "", String nodesktop = "", String shutdown = "", String norigster = "", String havesession = "", String haveException = "");
        int SelectCountForRowControl(string keyword, String province, String account, String userid, String[] Roles, String[] Orgs, String shcoolstatus = "", String concurrency = "", String nodesktop = "", String shutdown = "", String norigster = "", String havesession = "", String haveException = "");
        /// <summary>
        /// Combines filtering and paging without order parameters. The total comes back in the
        /// trailing out count.
        /// </summary>
        IEnumerable<AccessuserView> SelectStatisticsByPaging(int pageIndex, int pageSize, String keyword, String province, String shcoolstatus, String concurrency, String nodesktop, String shutdown, String norigster, String havesession, String haveException, out int count);
        
        /// <summary>
        /// Two forms: one takes a single Guid and the other a single String of ids. Both return a
        /// Boolean.
        /// </summary>
        Boolean DeleteRelationRecord(Guid id);
        Boolean DeleteRelationRecord(String ids);

        IList<string> SelectUnitNameList(string[] ids);

        Boolean UpdateVersion(string[] ids, string activedDate);

        void Save();
    }
}
