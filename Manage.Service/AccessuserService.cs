/*
 * Provides create, read, update and delete operations for Accessuser records, plus paged lists and
 * statistics, on top of an access-user repository and a unit of work. Write methods change data
 * through the repository and then call Save, which commits the unit of work, so each public write
 * ends in one commit. The list methods filter the repository's Table by keyword (and, for row
 * control, by user), count the matches, and then pick one sort from the first order argument that
 * matches. The statistics methods turn their order arguments into a text sort clause such as
 * "OpenNum desc" and hand it, with the filter strings, to repository queries. Detach and the
 * DeleteRelationRecord methods call the repository only, with no commit here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using Manage.Model.Models;
using System.Linq.Expressions;
using Manage.Model.View;

namespace Manage.Service
{
    public class AccessuserService : IAccessuserService
    {
        /// <summary>
        /// Repository for Accessuser rows; every query and change in this class goes through it.
        /// </summary>
        private readonly IAccessuserRepository accessuserRepository;
        /// <summary>
        /// Shared unit of work; Commit on it is reached only through Save.
        /// </summary>
        private readonly IUnitOfWork unitOfWork;
        /// <summary>
        /// Both dependencies are stored as given; no null check is made here.
        /// </summary>
        public AccessuserService(IAccessuserRepository accessuserRepository, IUnitOfWork unitOfWork)
        {
            this.accessuserRepository = accessuserRepository;
            this.unitOfWork = unitOfWork;
        }
        /// <summary>
        /// Adds the model and commits at once, so a call leaves no pending insert behind.
        /// </summary>
        public void Add(Accessuser model)
        {
            accessuserRepository.Add(model);
            Save();
        }

        /// <summary>
        /// Looks the record up by AccessUserID first, because the repository's Delete used here
        /// takes an entity, and then commits.
        /// </summary>
        public void Delete(Guid id)
        {
            var u = accessuserRepository.Get(m => m.AccessUserID == id);
            accessuserRepository.Delete(u);
            Save();
        }

        /// <summary>
        /// Returns whatever the repository's Get yields for the matching AccessUserID; no commit,
        /// no tracking change here.
        /// </summary>
        public Accessuser Get(Guid id)
        {
            return accessuserRepository.Get(m => m.AccessUserID == id);
        }

        /// <summary>
        /// Returns the repository's full set with no filter, order or paging.
        /// </summary>
        public IEnumerable<Accessuser> GetList()
        {
            return accessuserRepository.GetAll();
        }

        /// <summary>
        /// Updates only by a fixed list of property names handed to the repository with the model,
        /// then commits.
        /// </summary>
        public void Update(Accessuser model)
        {
            // Property names passed to the repository's Update; LoginUser, AccessUserID, Version
            // and VersionSvr are not in this list (VersionSvr has its own path in UpdateVersion).
            string[] pros ={ "UnitName", "ConcurrencyNum", "Province", "Address", "CustomName", "CustomPhone", "TechnicalPerson", "TechnicalPhone", "TechnicalEmail", "LoginPass", "Email_From", "Email_Pwd", "Email_Tos", "Actived","ResourceId","TechnicalPersonId"
                         };
            accessuserRepository.Update(model, pros);
            Save();
        }

        /// <summary>
        /// Single commit point used by Add, both Delete overloads, Update and UpdateVersion.
        /// </summary>
        public void Save()
        {
            unitOfWork.Commit();
        }
   
        #region 获取列表
        /// <summary>
        /// 获取列表数据
        /// </summary>
        public IEnumerable<Accessuser> GetListByPaging(int pageIndex, int pageSize, string keyword, out int count,
            string orderUnitName, string orderAddress, string orderVersion, string orderCustomName, string orderTechnicalPerson)
        {
           // Starts from the repository's Table so the keyword filter, the count and the paging
           // all apply to the same query.
           var data = accessuserRepository.Table;
           // A null or empty keyword means no filter; otherwise only rows whose UnitName contains
           // the keyword are kept.
           if (!string.IsNullOrEmpty(keyword))
           {
               data = data.Where(m => m.UnitName.Contains(keyword));
           }
           // Total is taken after the keyword filter but before Skip and Take, so it is the count
           // of all matches, not of the page.
           count = data.Count();
           // Default page, UnitName ascending; pageIndex is 1-based, e.g. pageIndex 3 and pageSize
           // 10 skip 20 rows and take rows 21 to 30.
           List<Accessuser> list = data.OrderBy(m => m.UnitName).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
           // Sort arguments are tested in order UnitName, Address, Version, CustomName,
           // TechnicalPerson, and only the exact lowercase values "asc" or "desc" match; a value
           // such as "ASC" falls through to the next argument, and if nothing matches the default
           // page from above is kept.
           if (!string.IsNullOrEmpty(orderUnitName) && orderUnitName == "asc")
           {
               list = data.OrderBy(m => m.UnitName).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
           }
           else if (!string.IsNullOrEmpty(orderUnitName) && orderUnitName == "desc")
           {
               list = data.OrderByDescending(m => m.UnitName).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
           }
           else if (!string.IsNullOrEmpty(orderAddress) && orderAddress == "asc")
           {
               list = data.OrderBy(m => m.Address).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
           }
           else if (!string.IsNullOrEmpty(orderAddress) && orderAddress == "desc")
           {
               list = data.OrderByDescending(m => m.Address).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
           }
           else if (!string.IsNullOrEmpty(orderVersion) && orderVersion == "asc")
           {
               list = data.OrderBy(m => m.Version).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
           }
           else if (!string.IsNullOrEmpty(orderVersion) && orderVersion == "desc")
           {
               list = data.OrderByDescending(m => m.Version).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
           }
           else if (!string.IsNullOrEmpty(orderCustomName) && orderCustomName == "asc")
           {
               list = data.OrderBy(m => m.CustomName).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
           }
           else if (!string.IsNullOrEmpty(orderCustomName) && orderCustomName == "desc")
           {
               list = data.OrderByDescending(m => m.CustomName).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
           }
           else if (!string.IsNullOrEmpty(orderTechnicalPerson) && orderTechnicalPerson == "asc")
           {
               list = data.OrderBy(m => m.TechnicalPerson).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
           }
           else if (!string.IsNullOrEmpty(orderTechnicalPerson) && orderTechnicalPerson == "desc")
           {
               list = data.OrderByDescending(m => m.TechnicalPerson).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
           }
            // The list is already materialised by ToList, so the caller gets a fixed page, not a
            // live query.
            return list;
        }
        #endregion

        /// <summary>
        /// Same paging and sorting as GetListByPaging, but limited to rows whose TechnicalPersonId
        /// equals userid and further narrowed by the row-control ids the repository returns for
        /// this user, roles and orgs.
        /// </summary>
        public IEnumerable<Accessuser> GetListByPagingForRowControl(int pageIndex, int pageSize, string keyword, out int count,
            string userid, string[] Roles, string[] Orgs, string orderUnitName, string orderAddress, string orderVersion, string orderCustomName, string orderTechnicalPerson)
        {
            // Ids computed by the repository from userid, Roles and Orgs; they are used below to
            // drop rows from the result.
            List<string> control=accessuserRepository.GetRowControlDataId(userid, Roles, Orgs);
            // Only rows assigned to this user through TechnicalPersonId take part, before any
            // keyword filter.
            var data = accessuserRepository.Table.Where(u => u.TechnicalPersonId == userid);
            if (!string.IsNullOrEmpty(keyword))
            {
                data = data.Where(m => m.UnitName.Contains(keyword));
            }
            // With no ids returned, no rows are dropped on row-control grounds.
            if (control.Count() > 0)
            {
                // The ids are joined with commas, e.g. ["a1", "b2"] becomes "a1,b2", and a row is
                // dropped when its AccessUserID text occurs in that joined string.
                string controlAccessStr = string.Join(",", control);
                data = data.Where(m => !controlAccessStr.Contains(m.AccessUserID.ToString()));
            }
            // Counted after the user, keyword and row-control filters, before paging.
            count = data.Count();
            // Default page sorted by UnitName ascending; replaced below when a sort argument is
            // exactly "asc" or "desc".
            List<Accessuser> list = data.OrderBy(m => m.UnitName).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
            // Same precedence as GetListByPaging: the first argument equal to "asc" or "desc"
            // decides the sort.
            if (!string.IsNullOrEmpty(orderUnitName) && orderUnitName == "asc")
            {
                list = data.OrderBy(m => m.UnitName).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
            }
            else if (!string.IsNullOrEmpty(orderUnitName) && orderUnitName == "desc")
            {
                list = data.OrderByDescending(m => m.UnitName).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
            }
            else if (!string.IsNullOrEmpty(orderAddress) && orderAddress == "asc")
            {
                list = data.OrderBy(m => m.Address).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
            }
            else if (!string.IsNullOrEmpty(orderAddress) && orderAddress == "desc")
            {
                list = data.OrderByDescending(m => m.Address).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
            }
            else if (!string.IsNullOrEmpty(orderVersion) && orderVersion == "asc")
            {
                list = data.OrderBy(m => m.Version).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
            }
            else if (!string.IsNullOrEmpty(orderVersion) && orderVersion == "desc")
            {
                list = data.OrderByDescending(m => m.Version).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
            }
            else if (!string.IsNullOrEmpty(orderCustomName) && orderCustomName == "asc")
            {
                list = data.OrderBy(m => m.CustomName).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
            }
            else if (!string.IsNullOrEmpty(orderCustomName) && orderCustomName == "desc")
            {
                list = data.OrderByDescending(m => m.CustomName).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
            }
            else if (!string.IsNullOrEmpty(orderTechnicalPerson) && orderTechnicalPerson == "asc")
            {
                list = data.OrderBy(m => m.TechnicalPerson).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
            }
            else if (!string.IsNullOrEmpty(orderTechnicalPerson) && orderTechnicalPerson == "desc")
            {
                list = data.OrderByDescending(m => m.TechnicalPerson).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
            }
            return list;
        }

        /// <summary>
        /// Passes the name straight to the repository's load query and returns its view models
        /// unchanged.
        /// </summary>
        public IEnumerable<AccessuserLoadViewModel> GetListByLoad(string name)
        {
            return accessuserRepository.GetDataForLoad(name);
        }

        /// <summary>
        /// True when any row has a LoginUser exactly equal to username; nothing is read beyond that
        /// test.
        /// </summary>
        public bool ExistUsername(string username)
        {
            return accessuserRepository.Table.Any(m => m.LoginUser == username);
        }


        /// <summary>
        /// Hands the entity to the repository's Detach; no commit follows.
        /// </summary>
        public void Detach(Accessuser model)
        {
            accessuserRepository.Detach(model);
        }


        /// <summary>
        /// Deletes each id by predicate and commits once after the loop, so all deletions in the
        /// array share a single commit.
        /// </summary>
        public void Delete(string[] ids)
        {
            foreach (string a in ids)
            {
                Guid id;
                Guid.TryParse(a,out id);
                accessuserRepository.Delete(m => m.AccessUserID == id);
            }
            Save();
        }


        /// <summary>
        /// Province-based summary list, returned as the repository builds it.
        /// </summary>
        public List<SimpleModel> StatisticsList(string Province)
        {
            return accessuserRepository.StatisticsList(Province);
        }

        /// <summary>
        /// Builds one sort clause and passes it with keyword and province to the repository's paged
        /// statistics query.
        /// </summary>
        public IEnumerable<AccessuserView> StatisticsList(int pageIndex, int pageSize, string keyword, string province="", string orderName = "", string orderConcurrencyNum = "", string orderDesktopNum = "",
            string orderOpenNum = "", string orderRegisterNum = "", string orderNotRegisterNum = "", string orderCloseNum = "", string orderSessionNum = "", string orderLastActivityTime = "", string orderOnlineState = "", string orderIsException = "")
        {
            // Stays empty when every order argument is empty, and is then passed on as an empty
            // clause.
            string orderBy = "";
            // The first non-empty order argument wins; "asc" gives the bare column name and any
            // other value gives descending, e.g. orderOpenNum "x" yields "OpenNum desc".
            if (!string.IsNullOrEmpty(orderName))
            {
                orderBy = orderName == "asc" ? "UnitName" : "UnitName desc";
            }
            else if (!string.IsNullOrEmpty(orderConcurrencyNum))
            {
                orderBy = orderConcurrencyNum == "asc" ? "ConcurrencyNum" : "ConcurrencyNum desc";
            }
            else if (!string.IsNullOrEmpty(orderDesktopNum))
            {
                orderBy = orderDesktopNum == "asc" ? "DesktopNum" : "DesktopNum desc";
            }
            else if (!string.IsNullOrEmpty(orderOpenNum))
            {
                orderBy = orderOpenNum == "asc" ? "OpenNum" : "OpenNum desc";
            }
            else if (!string.IsNullOrEmpty(orderRegisterNum))
            {
                orderBy = orderRegisterNum == "asc" ? "RegisterNum" : "RegisterNum desc";
            }
            else if (!string.IsNullOrEmpty(orderNotRegisterNum))
            {
                orderBy = orderNotRegisterNum == "asc" ? "NotRegisterNum" : "NotRegisterNum desc";
            }
            else if (!string.IsNullOrEmpty(orderCloseNum))
            {
                orderBy = orderCloseNum == "asc" ? "CloseNum" : "CloseNum desc";
            }
            else if (!string.IsNullOrEmpty(orderSessionNum))
            {
                orderBy = orderSessionNum == "asc" ? "SessionNum" : "SessionNum desc";
            }
            else if (!string.IsNullOrEmpty(orderLastActivityTime))
            {
                orderBy = orderLastActivityTime == "asc" ? "LastActivityTime" : "LastActivityTime desc";
            }
            else if (!string.IsNullOrEmpty(orderOnlineState))
            {
                orderBy = orderOnlineState == "asc" ? "OnlineState" : "OnlineState desc";
            }
            else if (!string.IsNullOrEmpty(orderIsException))
            {
                orderBy = orderIsException == "asc" ? "IsException" : "IsException desc";
            }
            // Paging, keyword, province and the built clause are all applied by the repository,
            // not here.
            return accessuserRepository.StatisticsList(pageIndex, pageSize, keyword, province, orderBy);
        }

        /// <summary>
        /// Like the overload above, with extra filter strings (shcoolstatus through haveException)
        /// that are passed unchanged to the repository.
        /// </summary>
        public IEnumerable<AccessuserView> StatisticsList(int pageIndex, int pageSize, string keyword, string province = "", string shcoolstatus = "", 
            string concurrency = "", string nodesktop = "", string shutdown = "", string norigster = "", string havesession = "", string haveException = "", 
            string orderName = "", string orderConcurrencyNum = "", string orderDesktopNum = "",
            string orderOpenNum = "", string orderRegisterNum = "", string orderNotRegisterNum = "", string orderCloseNum = "", string orderSessionNum = "",
            string orderLastActivityTime = "", string orderOnlineState = "", string orderIsException = "")
        {
            // Same rule as the shorter overload: first non-empty argument chooses the column,
            // "asc" ascending, anything else descending.
            string orderBy = "";
            if (!string.IsNullOrEmpty(orderName))
            {
                orderBy = orderName == "asc" ? "UnitName" : "UnitName desc";
            }
            else if (!string.IsNullOrEmpty(orderConcurrencyNum))
            {
                orderBy = orderConcurrencyNum == "asc" ? "ConcurrencyNum" : "ConcurrencyNum desc";
            }
            else if (!string.IsNullOrEmpty(orderDesktopNum))
            {
                orderBy = orderDesktopNum == "asc" ? "DesktopNum" : "DesktopNum desc";
            }
            else if (!string.IsNullOrEmpty(orderOpenNum))
            {
                orderBy = orderOpenNum == "asc" ? "OpenNum" : "OpenNum desc";
            }
            else if (!string.IsNullOrEmpty(orderRegisterNum))
            {
                orderBy = orderRegisterNum == "asc" ? "RegisterNum" : "RegisterNum desc";
            }
            else if (!string.IsNullOrEmpty(orderNotRegisterNum))
            {
                orderBy = orderNotRegisterNum == "asc" ? "NotRegisterNum" : "NotRegisterNum desc";
            }
            else if (!string.IsNullOrEmpty(orderCloseNum))
            {
                orderBy = orderCloseNum == "asc" ? "CloseNum" : "CloseNum desc";
            }
            else if (!string.IsNullOrEmpty(orderSessionNum))
            {
                orderBy = orderSessionNum == "asc" ? "SessionNum" : "SessionNum desc";
            }
            else if (!string.IsNullOrEmpty(orderLastActivityTime))
            {
                orderBy = orderLastActivityTime == "asc" ? "LastActivityTime" : "LastActivityTime desc";
            }
            else if (!string.IsNullOrEmpty(orderOnlineState))
            {
                orderBy = orderOnlineState == "asc" ? "OnlineState" : "OnlineState desc";
            }
            else if (!string.IsNullOrEmpty(orderIsException))
            {
                orderBy = orderIsException == "asc" ? "IsException" : "IsException desc";
            }
            // Filter strings go through in declared order, followed by the sort clause as the last
            // argument.
            return accessuserRepository.StatisticsList(pageIndex, pageSize, keyword, province, shcoolstatus,concurrency, nodesktop, shutdown, norigster, havesession, haveException,orderBy);
        }

        /// <summary>
        /// Statistics page limited by row control: account, userid, Roles and Orgs are forwarded so
        /// the repository can narrow the rows.
        /// </summary>
        public IEnumerable<AccessuserView> StatisticsListForRowControl(int pageIndex, int pageSize, string keyword, string account, string userid, string[] Roles, string[] Orgs, string province = "", string orderName = "", string orderConcurrencyNum = "", string orderDesktopNum = "",
            string orderOpenNum = "", string orderRegisterNum = "", string orderNotRegisterNum = "", string orderCloseNum = "", string orderSessionNum = "", string orderLastActivityTime = "", string orderOnlineState = "", string orderIsException = "")
        {
            // Sort clause chosen by the same first-non-empty rule as StatisticsList.
            string orderBy = "";
            if (!string.IsNullOrEmpty(orderName))
            {
                orderBy = orderName == "asc" ? "UnitName" : "UnitName desc";
            }
            else if (!string.IsNullOrEmpty(orderConcurrencyNum))
            {
                orderBy = orderConcurrencyNum == "asc" ? "ConcurrencyNum" : "ConcurrencyNum desc";
            }
            else if (!string.IsNullOrEmpty(orderDesktopNum))
            {
                orderBy = orderDesktopNum == "asc" ? "DesktopNum" : "DesktopNum desc";
            }
            else if (!string.IsNullOrEmpty(orderOpenNum))
            {
                orderBy = orderOpenNum == "asc" ? "OpenNum" : "OpenNum desc";
            }
            else if (!string.IsNullOrEmpty(orderRegisterNum))
            {
                orderBy = orderRegisterNum == "asc" ? "RegisterNum" : "RegisterNum desc";
            }
            else if (!string.IsNullOrEmpty(orderNotRegisterNum))
            {
                orderBy = orderNotRegisterNum == "asc" ? "NotRegisterNum" : "NotRegisterNum desc";
            }
            else if (!string.IsNullOrEmpty(orderCloseNum))
            {
                orderBy = orderCloseNum == "asc" ? "CloseNum" : "CloseNum desc";
            }
            else if (!string.IsNullOrEmpty(orderSessionNum))
            {
                orderBy = orderSessionNum == "asc" ? "SessionNum" : "SessionNum desc";
            }
            else if (!string.IsNullOrEmpty(orderLastActivityTime))
            {
                orderBy = orderLastActivityTime == "asc" ? "LastActivityTime" : "LastActivityTime desc";
            }
            else if (!string.IsNullOrEmpty(orderOnlineState))
            {
                orderBy = orderOnlineState == "asc" ? "OnlineState" : "OnlineState desc";
            }
            else if (!string.IsNullOrEmpty(orderIsException))
            {
                orderBy = orderIsException == "asc" ? "IsException" : "IsException desc";
            }
            // All paging, filtering and row-control narrowing happen in the repository call.
            return accessuserRepository.StatisticsListForRowControl(pageIndex, pageSize, keyword, account, userid, Roles, Orgs, province, orderBy);
        }

        /// <summary>
        /// Row-controlled statistics with the extra filter strings; combines the two previous
        /// overloads' arguments.
        /// </summary>
        public IEnumerable<AccessuserView> StatisticsListForRowControl(int pageIndex, int pageSize, string keyword, string account, string userid, string[] Roles, string[] Orgs, string province = "", string shcoolstatus = "",
            string concurrency = "", string nodesktop = "", string shutdown = "", string norigster = "", string havesession = "", string haveException = "", string orderName = "", string orderConcurrencyNum = "", string orderDesktopNum = "",
            string orderOpenNum = "", string orderRegisterNum = "", string orderNotRegisterNum = "", string orderCloseNum = "", string orderSessionNum = "", string orderLastActivityTime = "", string orderOnlineState = "", string orderIsException = "")
        {
            // Same ordering rule: the first non-empty order argument decides the column and
            // direction.
            string orderBy = "";
            if (!string.IsNullOrEmpty(orderName))
            {
                orderBy = orderName == "asc" ? "UnitName" : "UnitName desc";
            }
            else if (!string.IsNullOrEmpty(orderConcurrencyNum))
            {
                orderBy = orderConcurrencyNum == "asc" ? "ConcurrencyNum" : "ConcurrencyNum desc";
            }
            else if (!string.IsNullOrEmpty(orderDesktopNum))
            {
                orderBy = orderDesktopNum == "asc" ? "DesktopNum" : "DesktopNum desc";
            }
            else if (!string.IsNullOrEmpty(orderOpenNum))
            {
                orderBy = orderOpenNum == "asc" ? "OpenNum" : "OpenNum desc";
            }
            else if (!string.IsNullOrEmpty(orderRegisterNum))
            {
                orderBy = orderRegisterNum == "asc" ? "RegisterNum" : "RegisterNum desc";
            }
            else if (!string.IsNullOrEmpty(orderNotRegisterNum))
            {
                orderBy = orderNotRegisterNum == "asc" ? "NotRegisterNum" : "NotRegisterNum desc";
            }
            else if (!string.IsNullOrEmpty(orderCloseNum))
            {
                orderBy = orderCloseNum == "asc" ? "CloseNum" : "CloseNum desc";
            }
            else if (!string.IsNullOrEmpty(orderSessionNum))
            {
                orderBy = orderSessionNum == "asc" ? "SessionNum" : "SessionNum desc";
            }
            else if (!string.IsNullOrEmpty(orderLastActivityTime))
            {
                orderBy = orderLastActivityTime == "asc" ? "LastActivityTime" : "LastActivityTime desc";
            }
            else if (!string.IsNullOrEmpty(orderOnlineState))
            {
                orderBy = orderOnlineState == "asc" ? "OnlineState" : "OnlineState desc";
            }
            else if (!string.IsNullOrEmpty(orderIsException))
            {
                orderBy = orderIsException == "asc" ? "IsException" : "IsException desc";
            }
            // Filters and the built sort clause are forwarded in declared order to the
            // row-controlled repository query.
            return accessuserRepository.StatisticsListForRowControl(pageIndex, pageSize, keyword, account, userid, Roles, Orgs, province, shcoolstatus, concurrency, nodesktop, shutdown, norigster, havesession, haveException, orderBy);
        }

        /// <summary>
        /// Returns the repository's newer statistics view for a province; an empty province is
        /// passed as is.
        /// </summary>
        public IEnumerable<AccessuserNewView> StatisticsListNew(string province = "")
        {
            return accessuserRepository.StatisticsListNew(province);
        }

        /// <summary>
        /// Returns load statistics from the repository without arguments.
        /// </summary>
        public IEnumerable<AccessuserLoadView> StatisticsListLoad()
        {
            return accessuserRepository.StatisticsListLoad();
        }

        /// <summary>
        /// Counts with the same filter strings the StatisticsList overload takes, so a caller can
        /// pair the count with a page.
        /// </summary>
        public int SelectCount(string keyword, string province, string shcoolstatus = "",
            string concurrency = "", string nodesktop = "", string shutdown = "", string norigster = "", string havesession="", string haveException="")
        {
            return accessuserRepository.SelectCount(keyword, province, shcoolstatus, concurrency, nodesktop, shutdown, norigster, havesession, haveException);
        }

        /// <summary>
        /// Row-controlled count, matching the filters of the row-controlled
        /// StatisticsListForRowControl overload.
        /// </summary>
        public int SelectCountForRowControl(string keyword, string province, string account, string userid, string[] Roles, string[] Orgs, string shcoolstatus = "",
            string concurrency = "", string nodesktop = "", string shutdown = "", string norigster = "", string havesession = "", string haveException = "")
        {
            return accessuserRepository.SelectCountForRowControl(keyword, province, account, userid, Roles, Orgs,shcoolstatus, concurrency, nodesktop, shutdown, norigster, havesession, haveException);
        }

        /// <summary>
        /// Sets count and returns one page using the same filters for both calls; the sort clause
        /// is empty, so no order argument applies.
        /// </summary>
        public IEnumerable<AccessuserView> SelectStatisticsByPaging(int pageIndex, int pageSize, string keyword, string province, string shcoolstatus, string concurrency, string nodesktop, string shutdown,
            string norigster, string havesession, string haveException, out int count)
        {
            count = accessuserRepository.SelectCount(keyword, province, shcoolstatus, concurrency, nodesktop, shutdown, norigster, havesession, haveException);
            return accessuserRepository.StatisticsList(pageIndex, pageSize, keyword, province, shcoolstatus, concurrency, nodesktop, shutdown, norigster, havesession, haveException, "");
        }

        /// <summary>
        /// Result comes from the repository; this method does not call Save.
        /// </summary>
        public bool DeleteRelationRecord(Guid id)
        {
            return accessuserRepository.DeleteRelationRecord(id);
        }

        /// <summary>
        /// Takes ids as a single string and returns the repository's result; no commit is made
        /// here.
        /// </summary>
        public bool DeleteRelationRecord(string ids)
        {
            return accessuserRepository.DeleteRelationRecord(ids);
        }

        /// <summary>
        /// Matches each row's AccessUserID by its text form against the ids array and returns the
        /// UnitName values found.
        /// </summary>
        public IList<string> SelectUnitNameList(string[] ids)
        {
            return accessuserRepository.Table.Where(m => ids.Contains(m.AccessUserID.ToString())).Select(m => m.UnitName).ToList();
        }

        /// <summary>
        /// Sets a new activation date and raises VersionSvr by one for each listed record, then
        /// commits once.
        /// </summary>
        public bool UpdateVersion(string[] ids, string activedDate)
        {
            DateTime ad;
            // An unparsable date returns false before any record is read or changed.
            if (!DateTime.TryParse(activedDate, out ad))
                return false;
            foreach (string iid in ids)
            {
                Guid id;
                // Ids that are not valid GUIDs are skipped without error.
                if (Guid.TryParse(iid, out id))
                {
                    var u = accessuserRepository.Get(m => m.AccessUserID == id);
                    // An id with no matching record is also skipped, so the method can return true
                    // having changed nothing.
                    if (u != null)
                    {
                        u.VerSvrActivedDate = ad;
                        // Plain increment, e.g. VersionSvr 4 becomes 5; calling again for the same
                        // id raises it again.
                        u.VersionSvr += 1;
                        // Only these two property names go to the repository's Update, so the
                        // other fields listed in Update(model) are not passed here.
                        string[] pros = { "VersionSvr", "VerSvrActivedDate" };
                        accessuserRepository.Update(u, pros);
                    }
                }
            }
            // One commit covers every record changed in the loop.
            Save();
            return true;
        }
    }
}
