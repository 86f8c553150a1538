/*
 * Reads and deletes records for access users (rows of the Accessuser table), mostly by building
 * SQL text and running it through the injected IDbContext, with two stored procedure calls going
 * through HelperSQL. Most list queries share one nested shape: an inner select computes per-user
 * counters from DetectionStateInfo and Machines, a middle layer derives OnlineState, IsException
 * and ExceptionLevel from them, and an outer ROW_NUMBER layer numbers the rows for paging. The
 * private SearchParms overloads append optional " and ..." conditions to the StringBuilder at
 * whatever point it has reached and return matching parameters, so where each caller invokes them
 * decides which query level is filtered. The row-control variants add visibility rules built from
 * a user id, account, roles and organisations, with AppendInParameters turning the role and
 * organisation arrays into numbered parameters. Caller-supplied sort text is spliced in only when
 * IsSortExpression accepts it.
 */
using Manage.Data.Infrastructure;
using Manage.Model.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Manage.Data.Repository
{
    /// <summary>
    /// Repository for the Accessuser entity; the base class is built from the database factory,
    /// while raw SQL in this class goes through the separate dbContext.
    /// </summary>
    public class AccessuserRepository : RepositoryBase<Accessuser>, IAccessuserRepository
    {
        /// <summary>
        /// Context used for every raw SQL query and the batched deletes in this class; set once in
        /// the constructor.
        /// </summary>
        private readonly IDbContext dbContext;
        public AccessuserRepository(IDatabaseFactory databaseFactory, IDbContext dbContext)
            : base(databaseFactory)
        {
            this.dbContext = dbContext;
        }
        /// <summary>
        /// 删除与用户基本信息有外关联的表数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool DeleteRelationRecord(Guid id)
        {

            // The Guid is formatted into the text inside quotes in its 36-character hyphenated
            // form, so each statement matches the rows of exactly that one user.
            string PowerTimeSchemessql = string.Format("delete from PowerTimeSchemes where AccessUserID = '{0}'", id);
            string CatalogSql = string.Format("delete from Catalog where AccessUserID = '{0}'", id);
            string DesktopGroupsql = string.Format("delete from DesktopGroup where AccessUserID = '{0}'", id);
            string DetectionStateInfosql = string.Format("delete from DetectionStateInfo where AccessUserID = '{0}'", id);
            string Machinessql = string.Format("delete from Machines where AccessUserID = '{0}'", id);
            string Servicesql = string.Format("delete from Service where AccessUserID = '{0}'", id);
            string XenServerStatesql = string.Format("delete from XenServerState where AccessUserID = '{0}'", id);
            // The list order (PowerTimeSchemes, DetectionStateInfo, Service, Machines, Catalog,
            // DesktopGroup, XenServerState) is what ExecuteSqlTransaction receives, not the order
            // the strings are declared in; Machines comes before DesktopGroup. The Accessuser row
            // itself is not deleted here.
            List<string> list = new List<string> { PowerTimeSchemessql, DetectionStateInfosql, Servicesql, Machinessql, CatalogSql, DesktopGroupsql, XenServerStatesql };
            // Returns whatever ExecuteSqlTransaction reports for the batch as a whole.
            return dbContext.ExecuteSqlTransaction(list);
        }

        /// <summary>
        /// Bulk form of the delete above: takes a comma-separated list of user ids and removes
        /// their related rows from the same seven tables in one call.
        /// </summary>
        public bool DeleteRelationRecord(string ids)
        {
            // Normalises the id list before it reaches SQL: each piece is trimmed of spaces and
            // single quotes, parsed as a Guid and re-quoted. Example: " 'A', B" with A and B valid
            // GUIDs becomes "'a','b'" in lowercase hyphenated form. Any piece that is not a GUID,
            // including the empty piece left by a trailing comma, makes Guid.Parse throw
            // FormatException before any statement is built.
            ids = string.Join(",", ids.Split(',').Select(s => string.Format("'{0}'", Guid.Parse(s.Trim().Trim('\'')))));

            // Each id is already quoted by the normalisation above, so the joined list drops
            // straight into the IN clause.
            string PowerTimeSchemessql = string.Format("delete from PowerTimeSchemes where AccessUserID  in ({0})", ids);
            string CatalogSql = string.Format("delete from Catalog where AccessUserID  in ({0})", ids);
            string DesktopGroupsql = string.Format("delete from DesktopGroup where AccessUserID  in  ({0})", ids);
            string DetectionStateInfosql = string.Format("delete from DetectionStateInfo where AccessUserID  in ({0})", ids);
            string Machinessql = string.Format("delete from Machines where AccessUserID   in ({0})", ids);
            string Servicesql = string.Format("delete from Service where AccessUserID  in ({0})", ids);
            string XenServerStatesql = string.Format("delete from XenServerState where AccessUserID in ({0})", ids);
            // Same table order as the single-id overload.
            List<string> list = new List<string> { PowerTimeSchemessql, DetectionStateInfosql, Servicesql, Machinessql, CatalogSql, DesktopGroupsql, XenServerStatesql };
            return dbContext.ExecuteSqlTransaction(list);
        }

        /// <summary>
        /// 获取数量
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="province"></param>
        /// <param name="shcoolstatus"></param>
        /// <param name="concurrency"></param>
        /// <param name="nodesktop"></param>
        /// <param name="shutdown"></param>
        /// <param name="norigster"></param>
        /// <param name="havesession"></param>
        /// <param name="haveException"></param>
        /// <returns></returns>
        public int SelectCount(string keyword, string province,string shcoolstatus,
            string concurrency, string nodesktop, string shutdown, string norigster, string havesession, string haveException)
        {
            // The status filter may hold one value or a comma-separated pair; a null string throws
            // here. Splitting "1,2" gives two entries and selects the two-status procedure, while
            // "1" or "" gives one entry and selects SelectCount.
            string[] OnlineStat = shcoolstatus.Split(',');
            if (OnlineStat.Length > 1)
            {
                // Only the first two status values are passed, so "1,2,3" is sent as 1 and 2.
                SqlParameter[] parameter ={
                         new SqlParameter("@Name",keyword),
                          new SqlParameter("@Province",province),
                          new SqlParameter("@Concurrency",concurrency),
                          new SqlParameter("@Nodesktop",nodesktop),
                          new SqlParameter("@Shutdown",shutdown),
                          new SqlParameter("@Norigster",norigster),
                          new SqlParameter("@Havesession",havesession),
                          new SqlParameter("@HaveException",haveException),
                           new SqlParameter("@Shcoolstatus1",OnlineStat[0]),
                          new SqlParameter("@Shcoolstatus2",OnlineStat[1])
                                         };
                // The two-status case calls the procedure ttt; apart from the split status pair,
                // its parameters match the single-status call below.
                return Manage.Core.HelperSQL.RunProcedureInt("ttt", parameter);
            }
            else
            {
                SqlParameter[] parameter ={
                         new SqlParameter("@Name",keyword),
                          new SqlParameter("@Province",province),
                          new SqlParameter("@Concurrency",concurrency),
                          new SqlParameter("@Nodesktop",nodesktop),
                          new SqlParameter("@Shutdown",shutdown),
                          new SqlParameter("@Norigster",norigster),
                          new SqlParameter("@Havesession",havesession),
                          new SqlParameter("@HaveException",haveException),
                           new SqlParameter("@Shcoolstatus",shcoolstatus)
                                         };
                // The single-status case passes the raw status text as @Shcoolstatus to the
                // SelectCount procedure and returns its integer result.
                return Manage.Core.HelperSQL.RunProcedureInt("SelectCount", parameter);
            }

        }

        /// <summary>
        /// 获取数量
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="province"></param>
        /// <param name="shcoolstatus"></param>
        /// <param name="concurrency"></param>
        /// <param name="nodesktop"></param>
        /// <param name="shutdown"></param>
        /// <param name="norigster"></param>
        /// <param name="havesession"></param>
        /// <param name="haveException"></param>
        /// <returns></returns>
        public int SelectCountForRowControl(string keyword, string province, string account,string userid,string[] Roles, string[] Orgs, string shcoolstatus,
            string concurrency, string nodesktop, string shutdown, string norigster, string havesession, string haveException)
        {
            // Builds the count as ad hoc SQL rather than a procedure, because the visibility rules
            // need a variable number of role and organisation parameters. userid and account fall
            // back to empty strings so both parameters always carry a value.
            List<SqlParameter> rowParameters = new List<SqlParameter>();
            rowParameters.Add(new SqlParameter("@UserId", userid ?? ""));
            rowParameters.Add(new SqlParameter("@Account", account ?? ""));
            // roleIn and orgIn are lists of parameter names such as "@RowRole0,@RowRole1" that are
            // spliced into both IN clauses below; the values themselves travel in rowParameters.
            // Roles and Orgs must not be null.
            string roleIn = AppendInParameters("RowRole", Roles, rowParameters);
            string orgIn = AppendInParameters("RowOrg", Orgs, rowParameters);
            StringBuilder strSql = new StringBuilder();
            // Counts the rows of the same nested query the paged row-control lists use, so the
            // count matches the number of rows they can page through.
            strSql.Append("select count(*) from (");
            strSql.Append("select ROW_NUMBER() OVER (");
            strSql.Append("order by IsException desc,UnitName ");
            strSql.Append(")AS Row,* from (select *,");
            // OnlineState is 1 when the user is not in maintenance and the last activity is within
            // five minutes, 2 when not in maintenance and older, and 3 otherwise. A null
            // LastActivityTime makes both comparisons unknown, so such a user also lands in 3.
            strSql.Append("(case when InMaintenanceMode = 0 and DATEADD(MINUTE,5,LastActivityTime) >= GETDATE()");
            strSql.Append(" then 1 when InMaintenanceMode = 0 and DATEADD(MINUTE,5,LastActivityTime) < GETDATE() then 2 else 3 end) OnlineState,");
            // IsException is 1 when the highest abnormalLevel recorded for the user exceeds 2,
            // when the user is out of maintenance but stale, or when all six counters are zero
            // although an activity time exists.
            strSql.Append("case when (select top 1 abnormalLevel from DetectionStateInfo where AccessUserID = uu.AccessUserID order by abnormalLevel desc) >2");
            strSql.Append(" or (InMaintenanceMode = 0 and DATEADD(MINUTE,5,LastActivityTime) < GETDATE())");
            strSql.Append("or (DesktopNum = 0 and CloseNum = 0 and OpenNum = 0 and RegisterNum = 0 and NotRegisterNum = 0 and SessionNum = 0 and LastActivityTime is not null)");
            strSql.Append(" then 1 else 0 end IsException from (");
            strSql.Append("SELECT Province,UnitName,AccessUserID,ConcurrencyNum,CONVERT(varchar(110),LastActivityTime,20) LastActivityTime,InMaintenanceMode,");
            // Each counter sums DetectionStateInfo rows for the user; ISNULL turns a user with no
            // rows into 0, which the all-zero test in IsException relies on.
            strSql.Append("(select ISNULL(SUM(CountsOfTotal),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) DesktopNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfregist),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) RegisterNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfUnregist),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) NotRegisterNum,");
            // OpenNum counts the user's machines whose desktop group belongs to the same user and
            // whose PowerState is 4.
            strSql.Append("(select COUNT(*) from Machines where DesktopGroupUid in (select Uid  from DesktopGroup");
            strSql.Append(" where AccessUserID = u.AccessUserID) and PowerState =4 and AccessUserID = u.AccessUserID) OpenNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfPowerFault),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) CloseNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfSession),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) SessionNum ,b.* ");
            // Visibility rule: a row is kept when the caller is its technical person, or when its
            // ResourceItem is marked visible and matches the account in Users or one of the
            // caller's roles or organisations. The left join leaves the b columns null for users
            // without a resource item, so those rows can pass only through the TechnicalPersonId
            // test.
            strSql.Append("from Accessuser u left join dbo.ResourceItem b on u.ResourceId=b.ResourceId  where u.Actived = 1  and (u.TechnicalPersonId=@UserId or( b.Authoritys like '%visible%' and (b.Users like '%' + @Account + '%'   or b.Roles in (" + roleIn + ") or b.Orgs in (" + orgIn + ")))) ");
            // Removes users that a Relevance row marks as 'hide' on MonitorCenterList for this
            // user id or any of the given roles or organisations, under any of the three
            // data-authority keys.
            strSql.Append(") uu where uu.AccessUserID not in(select distinct DataId from dbo.Relevance where Description='MonitorCenterList' and([Key] = 'UserDataAuthority' or[Key] = 'OrgDataAuthority' or[Key] = 'RoleDataAuthority') and (FirstId = @UserId or FirstId in (" + roleIn + ") or FirstId in (" + orgIn + ")) and SecondId = 'hide')) T) TT ");
            // The outer bound keeps every numbered row up to 100000000. Filters from SearchParms
            // are appended after this line, so they act on TT, where the derived columns already
            // exist.
            strSql.Append("where TT.Row between 1 and 100000000");
          
            // SearchParms must run after the query text is complete, because it appends its " and
            // ..." clauses to the end. The row parameters are added to its array so one set covers
            // every placeholder.
            SqlParameter[] parameters = SearchParms(keyword, province, shcoolstatus, concurrency, nodesktop, shutdown, norigster, havesession, haveException, strSql).Concat(rowParameters).ToArray();
            // The query returns one count row; SingleOrDefault would give 0 for an empty result.
            return dbContext.SqlQuery<int>(strSql.ToString(), parameters).SingleOrDefault();
        }


        /// <summary>
        /// Returns every active user with its IsException flag, ExceptionLevel, Province,
        /// DesktopNum and id, unpaged, for aggregate figures.
        /// </summary>
        public List<Model.View.SimpleModel> StatisticsList(string province)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select case when (select top 1 abnormalLevel from DetectionStateInfo where AccessUserID = uu.AccessUserID order by abnormalLevel desc) >2");
            strSql.Append(" or (InMaintenanceMode = 0 and DATEADD(MINUTE,5,LastActivityTime) < GETDATE())");
            strSql.Append("or (DesktopNum = 0 and CloseNum = 0 and OpenNum = 0 and RegisterNum = 0 and NotRegisterNum = 0 and SessionNum = 0 and LastActivityTime is not null)");
            strSql.Append(" then 1 else 0 end IsException, Province,DesktopNum,AccessUserID");
            // ExceptionLevel maps the highest abnormalLevel to a band: 4–6 gives 1, 7–9 gives 2,
            // above 9 gives 3. Anything else, including 3 or lower or no DetectionStateInfo rows
            // at all, gives 4. Example: a maximum of 8 yields 2.
            strSql.Append(",case when (select top 1 abnormalLevel from DetectionStateInfo where AccessUserID = uu.AccessUserID order by abnormalLevel desc) between 4 and 6 then  1  when(select top 1 abnormalLevel from DetectionStateInfo where AccessUserID = uu.AccessUserID order by abnormalLevel desc) between 7 and 9 then   2  when(select top 1 abnormalLevel from DetectionStateInfo where AccessUserID = uu.AccessUserID order by abnormalLevel desc) > 9 then 3 else 4 end ExceptionLevel   from(");
            strSql.Append("SELECT UnitName,AccessUserID,ConcurrencyNum,CONVERT(varchar(110),LastActivityTime,20) LastActivityTime,InMaintenanceMode,Province,");
            strSql.Append("(select ISNULL(SUM(CountsOfTotal),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) DesktopNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfregist),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) RegisterNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfUnregist),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) NotRegisterNum,");
            strSql.Append("(select COUNT(*) from Machines where DesktopGroupUid in (select Uid  from DesktopGroup");
            strSql.Append(" where AccessUserID = u.AccessUserID) and PowerState =4 and AccessUserID = u.AccessUserID) OpenNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfPowerFault),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) CloseNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfSession),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) SessionNum ");
            // Inactive users are excluded here.
            strSql.Append("from Accessuser u where u.Actived = 1 ");
            strSql.Append(") uu ");
            // Runs without parameters, since this text has no placeholders.
            return dbContext.SqlQuery<Model.View.SimpleModel>(strSql.ToString()).ToList();
        }

        /// <summary>
        /// Paged list filtered only by keyword and province. pageIndex is 1-based: pageIndex 3 with
        /// pageSize 20 selects rows 41 to 60 of the ordering.
        /// </summary>
        public List<Model.View.AccessuserView> StatisticsList(int pageIndex, int pageSize, string keyword, string province, string orderby)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from (");
            strSql.Append("select ROW_NUMBER() OVER (");
            // A caller-supplied sort is used only when IsSortExpression accepts it; otherwise rows
            // sort with exceptions first, then by unit name. The sort may name derived columns,
            // since ROW_NUMBER sits above the layer that computes them.
            if (!string.IsNullOrEmpty(orderby) && IsSortExpression(orderby))
            {
                // Once validated, the sort text is inserted verbatim.
                strSql.Append("order by " + orderby);
            }
            else
            {
                strSql.Append("order by IsException desc,UnitName ");
            }
            strSql.Append(")AS Row,* from (select *,");
            strSql.Append("(case when InMaintenanceMode = 0 and DATEADD(MINUTE,5,LastActivityTime) >= GETDATE()");
            strSql.Append(" then 1 when InMaintenanceMode = 0 and DATEADD(MINUTE,5,LastActivityTime) < GETDATE() then 2 else 3 end) OnlineState,");
            strSql.Append("case when (select top 1 abnormalLevel from DetectionStateInfo where AccessUserID = uu.AccessUserID order by abnormalLevel desc) >2");
            strSql.Append(" or (InMaintenanceMode = 0 and DATEADD(MINUTE,5,LastActivityTime) < GETDATE())");
            strSql.Append("or (DesktopNum = 0 and CloseNum = 0 and OpenNum = 0 and RegisterNum = 0 and NotRegisterNum = 0 and SessionNum = 0 and LastActivityTime is not null)");
            strSql.Append(" then 1 else 0 end IsException ");

            strSql.Append(",case when (select top 1 abnormalLevel from DetectionStateInfo where AccessUserID = uu.AccessUserID order by abnormalLevel desc) between 4 and 6 then  1  when(select top 1 abnormalLevel from DetectionStateInfo where AccessUserID = uu.AccessUserID order by abnormalLevel desc) between 7 and 9 then   2  when(select top 1 abnormalLevel from DetectionStateInfo where AccessUserID = uu.AccessUserID order by abnormalLevel desc) > 9 then 3 else 4 end ExceptionLevel   from(");

            strSql.Append("SELECT UnitName,AccessUserID,ConcurrencyNum,CONVERT(varchar(110),LastActivityTime,20) LastActivityTime,InMaintenanceMode,");
            strSql.Append("(select ISNULL(SUM(CountsOfTotal),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) DesktopNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfregist),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) RegisterNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfUnregist),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) NotRegisterNum,");
            strSql.Append("(select COUNT(*) from Machines where DesktopGroupUid in (select Uid  from DesktopGroup");
            strSql.Append(" where AccessUserID = u.AccessUserID) and PowerState =4 and AccessUserID = u.AccessUserID) OpenNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfPowerFault),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) CloseNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfSession),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) SessionNum ");
            strSql.Append("from Accessuser u where u.Actived = 1 ");
            // Called before ") uu" is appended, so the keyword and province tests land in the
            // innermost where clause and filter Accessuser columns directly.
            SqlParameter[] parameters = SearchParms(keyword, province, strSql);
            strSql.Append(") uu)  T) TT ");
            // The inclusive page bounds are computed from the integer arguments and formatted into
            // the text rather than passed as parameters.
            strSql.AppendFormat("where TT.Row between {0} and {1}", pageSize * (pageIndex - 1) + 1, pageIndex * pageSize);
            return dbContext.SqlQuery<Model.View.AccessuserView>(strSql.ToString(),parameters).ToList();
        }


        /// <summary>
        /// Paged list with the full filter set. The status and counter filters refer to derived
        /// columns, so this variant filters at the T level rather than inside the Accessuser
        /// select.
        /// </summary>
        public List<Model.View.AccessuserView> StatisticsList(int pageIndex, int pageSize, string keyword, string province,
            string shcoolstatus, string concurrency, string nodesktop, string shutdown, string norigster, string havesession, string haveException, string orderby)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from (");
            strSql.Append("select ROW_NUMBER() OVER (");
            if (!string.IsNullOrEmpty(orderby) && IsSortExpression(orderby))
            {
                strSql.Append("order by " + orderby);
            }
            else
            {
                strSql.Append("order by IsException desc,UnitName ");
            }
            strSql.Append(")AS Row,* from (select *,");
            strSql.Append("(case when InMaintenanceMode = 0 and DATEADD(MINUTE,5,LastActivityTime) >= GETDATE()");
            strSql.Append(" then 1 when InMaintenanceMode = 0 and DATEADD(MINUTE,5,LastActivityTime) < GETDATE() then 2 else 3 end) OnlineState,");
            strSql.Append("case when (select top 1 abnormalLevel from DetectionStateInfo where AccessUserID = uu.AccessUserID order by abnormalLevel desc) >2");
            strSql.Append(" or (InMaintenanceMode = 0 and DATEADD(MINUTE,5,LastActivityTime) < GETDATE())");
            strSql.Append("or (DesktopNum = 0 and CloseNum = 0 and OpenNum = 0 and RegisterNum = 0 and NotRegisterNum = 0 and SessionNum = 0 and LastActivityTime is not null)");
            strSql.Append(" then 1 else 0 end IsException ");

            strSql.Append(",case when (select top 1 abnormalLevel from DetectionStateInfo where AccessUserID = uu.AccessUserID order by abnormalLevel desc) between 4 and 6 then  1  when(select top 1 abnormalLevel from DetectionStateInfo where AccessUserID = uu.AccessUserID order by abnormalLevel desc) between 7 and 9 then   2  when(select top 1 abnormalLevel from DetectionStateInfo where AccessUserID = uu.AccessUserID order by abnormalLevel desc) > 9 then 3 else 4 end ExceptionLevel   from(");

            // Province is selected here so the outer Province filter can see it.
            strSql.Append("SELECT UnitName,AccessUserID,ConcurrencyNum,CONVERT(varchar(110),LastActivityTime,20) LastActivityTime,InMaintenanceMode,Province,");
            strSql.Append("(select ISNULL(SUM(CountsOfTotal),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) DesktopNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfregist),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) RegisterNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfUnregist),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) NotRegisterNum,");
            strSql.Append("(select COUNT(*) from Machines where DesktopGroupUid in (select Uid  from DesktopGroup");
            strSql.Append(" where AccessUserID = u.AccessUserID) and PowerState =4 and AccessUserID = u.AccessUserID) OpenNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfPowerFault),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) CloseNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfSession),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) SessionNum ");
            strSql.Append("from Accessuser u where u.Actived = 1 ");
            // "where 1=1" gives SearchParms a clause to attach its " and ..." conditions to; the
            // closing ") TT" is appended only after them.
            strSql.Append(") uu)  T  where 1=1");
            
            SqlParameter[] parameters = SearchParms(keyword, province, shcoolstatus, concurrency, nodesktop, shutdown, norigster, havesession, haveException, strSql);
            // Closes the numbered layer and applies the same inclusive page range as the other
            // overloads; pageIndex 1 with pageSize 50 gives rows 1 to 50.
            strSql.AppendFormat(") TT  where TT.Row between {0} and {1}", pageSize * (pageIndex - 1) + 1, pageIndex * pageSize);
            return dbContext.SqlQuery<Model.View.AccessuserView>(strSql.ToString(), parameters).ToList();
        }

        /// <summary>
        /// Row-control variant of the keyword/province list: combines the visibility and 'hide'
        /// rules of SelectCountForRowControl with paging and an optional sort.
        /// </summary>
        public List<Model.View.AccessuserView> StatisticsListForRowControl(int pageIndex, int pageSize, string keyword, string account,string userid,string[] Roles, string[] Orgs, string province, string orderby)
        {
            // Parameter setup is the same as in SelectCountForRowControl; the names are generated
            // per call, so each query gets its own consistent set.
            List<SqlParameter> rowParameters = new List<SqlParameter>();
            rowParameters.Add(new SqlParameter("@UserId", userid ?? ""));
            rowParameters.Add(new SqlParameter("@Account", account ?? ""));
            string roleIn = AppendInParameters("RowRole", Roles, rowParameters);
            string orgIn = AppendInParameters("RowOrg", Orgs, rowParameters);
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from (");
            strSql.Append("select ROW_NUMBER() OVER (");
            if (!string.IsNullOrEmpty(orderby) && IsSortExpression(orderby))
            {
                strSql.Append("order by " + orderby);
            }
            else
            {
                strSql.Append("order by IsException desc,UnitName ");
            }
            strSql.Append(")AS Row,* from (select *,");
            strSql.Append("(case when InMaintenanceMode = 0 and DATEADD(MINUTE,5,LastActivityTime) >= GETDATE()");
            strSql.Append(" then 1 when InMaintenanceMode = 0 and DATEADD(MINUTE,5,LastActivityTime) < GETDATE() then 2 else 3 end) OnlineState,");
            strSql.Append("case when (select top 1 abnormalLevel from DetectionStateInfo where AccessUserID = uu.AccessUserID order by abnormalLevel desc) >2");
            strSql.Append(" or (InMaintenanceMode = 0 and DATEADD(MINUTE,5,LastActivityTime) < GETDATE())");
            strSql.Append("or (DesktopNum = 0 and CloseNum = 0 and OpenNum = 0 and RegisterNum = 0 and NotRegisterNum = 0 and SessionNum = 0 and LastActivityTime is not null)");
            strSql.Append(" then 1 else 0 end IsException from (");
            strSql.Append("SELECT Province,UnitName,AccessUserID,ConcurrencyNum,CONVERT(varchar(110),LastActivityTime,20) LastActivityTime,InMaintenanceMode,");
            strSql.Append("(select ISNULL(SUM(CountsOfTotal),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) DesktopNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfregist),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) RegisterNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfUnregist),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) NotRegisterNum,");
            strSql.Append("(select COUNT(*) from Machines where DesktopGroupUid in (select Uid  from DesktopGroup");
            strSql.Append(" where AccessUserID = u.AccessUserID) and PowerState =4 and AccessUserID = u.AccessUserID) OpenNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfPowerFault),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) CloseNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfSession),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) SessionNum ,b.* ");
            strSql.Append("from Accessuser u left join dbo.ResourceItem b on u.ResourceId=b.ResourceId  where u.Actived = 1  and (u.TechnicalPersonId=@UserId or( b.Authoritys like '%visible%' and (b.Users like '%' + @Account + '%'   or b.Roles in (" + roleIn + ") or b.Orgs in (" + orgIn + ")))) ");
            // Keyword and province conditions are appended inside the innermost select, after the
            // visibility where clause and before ") uu".
            SqlParameter[] parameters = SearchParms(keyword, province, strSql).Concat(rowParameters).ToArray();
            // Same 'hide' exclusion as the count. It reuses the role and organisation parameter
            // names, so each name appears twice in the text but is bound to one value.
            strSql.Append(") uu where uu.AccessUserID not in(select distinct DataId from dbo.Relevance where Description='MonitorCenterList' and([Key] = 'UserDataAuthority' or[Key] = 'OrgDataAuthority' or[Key] = 'RoleDataAuthority') and (FirstId = @UserId or FirstId in (" + roleIn + ") or FirstId in (" + orgIn + ")) and SecondId = 'hide')) T) TT ");
            strSql.AppendFormat("where TT.Row between {0} and {1}", pageSize * (pageIndex - 1) + 1, pageIndex * pageSize);
            return dbContext.SqlQuery<Model.View.AccessuserView>(strSql.ToString(), parameters).ToList();
        }

        /// <summary>
        /// Row-control variant with the full filter set. As in the non-row-control overload, its
        /// filters attach after "T where 1=1", so they see OnlineState, IsException and the
        /// counters.
        /// </summary>
        public List<Model.View.AccessuserView> StatisticsListForRowControl(int pageIndex, int pageSize, string keyword, string account, string userid, string[] Roles, string[] Orgs, string province,
            string shcoolstatus, string concurrency, string nodesktop, string shutdown, string norigster, string havesession, string haveException, string orderby)
        {
            List<SqlParameter> rowParameters = new List<SqlParameter>();
            rowParameters.Add(new SqlParameter("@UserId", userid ?? ""));
            rowParameters.Add(new SqlParameter("@Account", account ?? ""));
            string roleIn = AppendInParameters("RowRole", Roles, rowParameters);
            string orgIn = AppendInParameters("RowOrg", Orgs, rowParameters);
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from (");
            strSql.Append("select ROW_NUMBER() OVER (");
            if (!string.IsNullOrEmpty(orderby) && IsSortExpression(orderby))
            {
                strSql.Append("order by " + orderby);
            }
            else
            {
                strSql.Append("order by IsException desc,UnitName ");
            }
            strSql.Append(")AS Row,* from (select *,");
            strSql.Append("(case when InMaintenanceMode = 0 and DATEADD(MINUTE,5,LastActivityTime) >= GETDATE()");
            strSql.Append(" then 1 when InMaintenanceMode = 0 and DATEADD(MINUTE,5,LastActivityTime) < GETDATE() then 2 else 3 end) OnlineState,");
            strSql.Append("case when (select top 1 abnormalLevel from DetectionStateInfo where AccessUserID = uu.AccessUserID order by abnormalLevel desc) >2");
            strSql.Append(" or (InMaintenanceMode = 0 and DATEADD(MINUTE,5,LastActivityTime) < GETDATE())");
            strSql.Append("or (DesktopNum = 0 and CloseNum = 0 and OpenNum = 0 and RegisterNum = 0 and NotRegisterNum = 0 and SessionNum = 0 and LastActivityTime is not null)");
            strSql.Append(" then 1 else 0 end IsException from (");
            strSql.Append("SELECT Province,UnitName,AccessUserID,ConcurrencyNum,CONVERT(varchar(110),LastActivityTime,20) LastActivityTime,InMaintenanceMode,");
            strSql.Append("(select ISNULL(SUM(CountsOfTotal),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) DesktopNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfregist),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) RegisterNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfUnregist),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) NotRegisterNum,");
            strSql.Append("(select COUNT(*) from Machines where DesktopGroupUid in (select Uid  from DesktopGroup");
            strSql.Append(" where AccessUserID = u.AccessUserID) and PowerState =4 and AccessUserID = u.AccessUserID) OpenNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfPowerFault),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) CloseNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfSession),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) SessionNum ,b.* ");
            strSql.Append("from Accessuser u left join dbo.ResourceItem b on u.ResourceId=b.ResourceId  where u.Actived = 1  and (u.TechnicalPersonId=@UserId or( b.Authoritys like '%visible%' and (b.Users like '%' + @Account + '%'   or b.Roles in (" + roleIn + ") or b.Orgs in (" + orgIn + ")))) ");
            // Ends at "T where 1=1" so filter conditions can follow before ") TT" closes the
            // numbered layer.
            strSql.Append(") uu where uu.AccessUserID not in(select distinct DataId from dbo.Relevance where Description='MonitorCenterList' and([Key] = 'UserDataAuthority' or[Key] = 'OrgDataAuthority' or[Key] = 'RoleDataAuthority') and (FirstId = @UserId or FirstId in (" + roleIn + ") or FirstId in (" + orgIn + ")) and SecondId = 'hide')) T where 1=1");
            // SqlClient matches parameters by name, so appending the row parameters after the
            // filter parameters is enough.
            SqlParameter[] parameters = SearchParms(keyword, province, shcoolstatus, concurrency, nodesktop, shutdown, norigster, havesession, haveException, strSql).Concat(rowParameters).ToArray();
            strSql.AppendFormat(") TT  where TT.Row between {0} and {1}", pageSize * (pageIndex - 1) + 1, pageIndex * pageSize);
            return dbContext.SqlQuery<Model.View.AccessuserView>(strSql.ToString(), parameters).ToList();
        }

        /// <summary>
        /// Accepts one or more comma-separated column references, case-insensitively. Each is an
        /// optionally bracketed word, optionally qualified with dots and optionally followed by asc
        /// or desc. Example: "IsException desc, [UnitName]" and "uu.Province ASC" pass, while text
        /// with parentheses, semicolons, quotes or operators fails and the caller falls back to the
        /// default order.
        /// </summary>
        private static bool IsSortExpression(string orderby)
        {
            const string item = @"\[?\w+\]?(\.\[?\w+\]?)*(\s+(asc|desc))?";
            // The anchors make the pattern cover the entire string, so a valid prefix followed by
            // anything else is rejected.
            return Regex.IsMatch(orderby, @"^\s*" + item + @"(\s*,\s*" + item + @")*\s*$", RegexOptions.IgnoreCase);
        }

        private static string AppendInParameters(string prefix, string[] values, List<SqlParameter> target)
        {
            string[] items = string.Join(",", values).Split(',');
            string[] names = new string[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                names[i] = "@" + prefix + i;
                target.Add(new SqlParameter(names[i], items[i]));
            }
            return string.Join(",", names);
        }


        private SqlParameter[] SearchParms(string province, StringBuilder strSql)
        {
            SqlParameter[] parameters = {
				        new SqlParameter("@Province", SqlDbType.NVarChar,50)
			};
            parameters[0].Value = DBNull.Value;
            if (!string.IsNullOrEmpty(province))
            {
                strSql.Append(" and Province = @Province");
                parameters[0].Value = province;
            }
            return parameters;
        }

        /// <summary>
        /// Appends optional keyword and province conditions to strSql and returns both parameters.
        /// A parameter whose condition is not added still goes out with DBNull.Value, so callers
        /// can pass the array unchanged. Keyword matching is a contains test: "abc" becomes "%abc%"
        /// against UnitName.
        /// </summary>
        private SqlParameter[] SearchParms(string keyword, string province, StringBuilder strSql)
        {
            SqlParameter[] parameters = {
				        new SqlParameter("@Name", SqlDbType.NVarChar,255),
                        new SqlParameter("@Province", SqlDbType.NVarChar,50)
			};
            parameters[0].Value = DBNull.Value;
            parameters[1].Value = DBNull.Value;
            if (!string.IsNullOrEmpty(keyword))
            {
                strSql.Append(" and UnitName like @Name");
                parameters[0].Value = "%" + keyword + "%";
            }
            if (!string.IsNullOrEmpty(province))
            {
                strSql.Append(" and Province = @Province");
                parameters[1].Value = province;
            }
            return parameters;
        }


        /// <summary>
        /// Full filter builder for the status and counter searches. Every condition is appended to
        /// the end of strSql with a leading " and", so the caller must have left an open where
        /// clause. The length of the returned array depends only on whether the status holds a
        /// pair.
        /// </summary>
        private SqlParameter[] SearchParms(string keyword, string province, string shcoolstatus,
            string concurrency, string nodesktop, string shutdown, string norigster, string havesession, string haveException, StringBuilder strSql)
        {

            // The split happens first because it decides the array shape: a pair needs
            // @Shcoolstatus1 and @Shcoolstatus2 (ten parameters), a single value needs
            // @Shcoolstatus (nine). A null status throws here.
            string[] OnlineStat = shcoolstatus.Split(',');
            SqlParameter[] parameters;
            if (OnlineStat.Length > 1)
            {
                parameters = new SqlParameter[] {
				        new SqlParameter("@Name", SqlDbType.NVarChar,255),
                        new SqlParameter("@Province", SqlDbType.NVarChar,50),
                        new SqlParameter("@Concurrency", SqlDbType.NVarChar,50),
                        new SqlParameter("@Nodesktop", SqlDbType.NVarChar,50),
                        new SqlParameter("@Shutdown", SqlDbType.NVarChar,50),
                        new SqlParameter("@Norigster", SqlDbType.NVarChar,50),
                        new SqlParameter("@Havesession", SqlDbType.NVarChar,50),
                         new SqlParameter("@HaveException", SqlDbType.NVarChar,50),
                       new SqlParameter("@Shcoolstatus1", SqlDbType.NVarChar,50),
                      new SqlParameter("@Shcoolstatus2", SqlDbType.NVarChar,50)
			};
            }
            else
            {
                parameters = new SqlParameter[] {
				        new SqlParameter("@Name", SqlDbType.NVarChar,255),
                        new SqlParameter("@Province", SqlDbType.NVarChar,50),
                        new SqlParameter("@Concurrency", SqlDbType.NVarChar,50),
                        new SqlParameter("@Nodesktop", SqlDbType.NVarChar,50),
                        new SqlParameter("@Shutdown", SqlDbType.NVarChar,50),
                        new SqlParameter("@Norigster", SqlDbType.NVarChar,50),
                        new SqlParameter("@Havesession", SqlDbType.NVarChar,50),
                        new SqlParameter("@HaveException", SqlDbType.NVarChar,50),
                       new SqlParameter("@Shcoolstatus", SqlDbType.NVarChar,50)
			};
            }
            // Every slot starts as DBNull, so a parameter whose condition is skipped is still sent
            // with a value.
            parameters[0].Value = DBNull.Value;
            parameters[1].Value = DBNull.Value;
            parameters[2].Value = DBNull.Value;
            parameters[3].Value = DBNull.Value;
            parameters[4].Value = DBNull.Value;
            parameters[5].Value = DBNull.Value;
            parameters[6].Value = DBNull.Value;
            parameters[7].Value = DBNull.Value;
            parameters[8].Value = DBNull.Value;
            // Index 9 exists only in the ten-parameter array.
            if (OnlineStat.Length > 1)
            {
                parameters[9].Value = DBNull.Value;
            }
            if (!string.IsNullOrEmpty(keyword))
            {
                strSql.Append(" and UnitName like @Name");
                parameters[0].Value = "%" + keyword + "%";
            }
            if (!string.IsNullOrEmpty(province))
            {
                strSql.Append(" and Province = @Province");
                parameters[1].Value = province;
            }
            // The counter filters are lower bounds: concurrency "5" keeps users whose
            // ConcurrencyNum is at least 5, and the other counters work the same way.
            if (!string.IsNullOrEmpty(concurrency))
            {
                strSql.Append(" and ConcurrencyNum >= @Concurrency");
                parameters[2].Value = concurrency;
            }
            if (!string.IsNullOrEmpty(nodesktop))
            {
                strSql.Append(" and DesktopNum >= @Nodesktop");
                parameters[3].Value = nodesktop;
            }
            if (!string.IsNullOrEmpty(shutdown))
            {
                strSql.Append(" and CloseNum >= @Shutdown");
                parameters[4].Value = shutdown;
            }
            if (!string.IsNullOrEmpty(norigster))
            {
                strSql.Append(" and NotRegisterNum >= @Norigster");
                parameters[5].Value = norigster;
            }
            if (!string.IsNullOrEmpty(havesession))
            {
                strSql.Append(" and SessionNum >= @Havesession");
                parameters[6].Value = havesession;
            }
            // IsException is 0 or 1, so "1" keeps only flagged users and "0" keeps all.
            if (!string.IsNullOrEmpty(haveException))
            {
                strSql.Append(" and IsException >= @HaveException");
                parameters[7].Value = haveException;
            }
            // An empty status skips the filter even though the split produced one entry. With
            // "2,3" the clause becomes OnlineState 2 or 3; any third value is ignored.
            if (!string.IsNullOrEmpty(shcoolstatus))
            {
                if (OnlineStat.Length > 1)
                {
                    strSql.Append(" and  (OnlineState=@Shcoolstatus1 or OnlineState=@Shcoolstatus2)");
                    parameters[8].Value = OnlineStat[0];
                    parameters[9].Value = OnlineStat[1];
                }
                else
                {
                    strSql.Append(" and OnlineState = @Shcoolstatus");
                    parameters[8].Value = shcoolstatus;
                }
            }
            return parameters;
        }

        /// <summary>
        /// Unpaged list of active users with OnlineState, IsException and ExceptionLevel,
        /// optionally limited to one province. The keyword slot is passed empty, so only the
        /// province condition can be added.
        /// </summary>
        public List<Model.View.AccessuserNewView> StatisticsListNew(string province)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select *,");
            strSql.Append("(case when InMaintenanceMode = 0 and DATEADD(MINUTE,5,LastActivityTime) >= GETDATE()");
            strSql.Append(" then 1 when InMaintenanceMode = 0 and DATEADD(MINUTE,5,LastActivityTime) < GETDATE() then 2 else 3 end) OnlineState,");
            strSql.Append("case when (select top 1 abnormalLevel from DetectionStateInfo where AccessUserID = uu.AccessUserID order by abnormalLevel desc) >2");
            strSql.Append(" or (InMaintenanceMode = 0 and DATEADD(MINUTE,5,LastActivityTime) < GETDATE())");
            strSql.Append("or (DesktopNum = 0 and CloseNum = 0 and OpenNum = 0 and RegisterNum = 0 and NotRegisterNum = 0 and SessionNum = 0 and LastActivityTime is not null)");
            strSql.Append(" then 1 else 0 end IsException ");

            strSql.Append(",case when (select top 1 abnormalLevel from DetectionStateInfo where AccessUserID = uu.AccessUserID order by abnormalLevel desc) between 4 and 6 then  1  when(select top 1 abnormalLevel from DetectionStateInfo where AccessUserID = uu.AccessUserID order by abnormalLevel desc) between 7 and 9 then   2  when(select top 1 abnormalLevel from DetectionStateInfo where AccessUserID = uu.AccessUserID order by abnormalLevel desc) > 9 then 3 else 4 end ExceptionLevel   from(");

            strSql.Append("SELECT UnitName,AccessUserID,ConcurrencyNum,CONVERT(varchar(110),LastActivityTime,20) LastActivityTime,InMaintenanceMode,");
            strSql.Append("(select ISNULL(SUM(CountsOfTotal),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) DesktopNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfregist),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) RegisterNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfUnregist),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) NotRegisterNum,");
            strSql.Append("(select COUNT(*) from Machines where DesktopGroupUid in (select Uid  from DesktopGroup");
            strSql.Append(" where AccessUserID = u.AccessUserID) and PowerState =4 and AccessUserID = u.AccessUserID) OpenNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfPowerFault),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) CloseNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfSession),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) SessionNum ");
            strSql.Append("from Accessuser u where u.Actived = 1 ");
            // Province is tested on Accessuser inside the inner where clause, before ") uu" closes
            // it.
            SqlParameter[] parameters = SearchParms("", province, strSql);
            strSql.Append(") uu");
            return dbContext.SqlQuery<Model.View.AccessuserNewView>(strSql.ToString(), parameters).ToList();
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <returns></returns>
        public List<Model.View.AccessuserLoadView> StatisticsListLoad()
        {
            // Same computation as StatisticsListNew with no filters, but OnlineState and
            // IsException come back as text labels instead of numbers. The cases keep the same
            // order: the three states for 1, 2 and 3, and a yes/no pair for 1 and 0.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select *,");
            strSql.Append("(case when InMaintenanceMode = 0 and DATEADD(MINUTE,5,LastActivityTime) >= GETDATE()");
            strSql.Append(" then '在线' when InMaintenanceMode = 0 and DATEADD(MINUTE,5,LastActivityTime) < GETDATE() then '离线' else '维护' end) OnlineState,");
            strSql.Append("case when (select top 1 abnormalLevel from DetectionStateInfo where AccessUserID = uu.AccessUserID order by abnormalLevel desc) >2");
            strSql.Append(" or (InMaintenanceMode = 0 and DATEADD(MINUTE,5,LastActivityTime) < GETDATE())");
            strSql.Append("or (DesktopNum = 0 and CloseNum = 0 and OpenNum = 0 and RegisterNum = 0 and NotRegisterNum = 0 and SessionNum = 0 and LastActivityTime is not null)");
            strSql.Append(" then '是' else '否' end IsException ");

            strSql.Append(",case when (select top 1 abnormalLevel from DetectionStateInfo where AccessUserID = uu.AccessUserID order by abnormalLevel desc) between 4 and 6 then  1  when(select top 1 abnormalLevel from DetectionStateInfo where AccessUserID = uu.AccessUserID order by abnormalLevel desc) between 7 and 9 then   2  when(select top 1 abnormalLevel from DetectionStateInfo where AccessUserID = uu.AccessUserID order by abnormalLevel desc) > 9 then 3 else 4 end ExceptionLevel   from(");

            // AccessUserID is selected twice, once under the alias Id.
            strSql.Append("SELECT UnitName,AccessUserID as Id,AccessUserID,ConcurrencyNum,CONVERT(varchar(110),LastActivityTime,20) LastActivityTime,InMaintenanceMode,");
            strSql.Append("(select ISNULL(SUM(CountsOfTotal),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) DesktopNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfregist),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) RegisterNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfUnregist),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) NotRegisterNum,");
            strSql.Append("(select COUNT(*) from Machines where DesktopGroupUid in (select Uid  from DesktopGroup");
            strSql.Append(" where AccessUserID = u.AccessUserID) and PowerState =4 and AccessUserID = u.AccessUserID) OpenNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfPowerFault),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) CloseNum,");
            strSql.Append("(select ISNULL(SUM(CountsOfSession),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) SessionNum ");
            strSql.Append("from Accessuser u where u.Actived = 1 ");
            // With an empty keyword and province no condition is added; the two DBNull parameters
            // are sent but referenced nowhere in the text.
            SqlParameter[] parameters = SearchParms("","", strSql);
            strSql.Append(") uu");
            return dbContext.SqlQuery<Model.View.AccessuserLoadView>(strSql.ToString(), parameters).ToList();
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <returns></returns>
        public List<Model.View.AccessuserLoadViewModel> GetDataForLoad(string name)
        {
            // Returns contact and version details of every Accessuser row, active or not,
            // optionally narrowed to units whose name contains the given name.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT [AccessUserID] as Id");//客户端专用ID
            strSql.Append(" ,[AccessUserID]");//技术支持系统的ID
            // This is string concatenation; under SQL Server's default null handling, a null
            // Province or Address makes ProvinceAddress null.
            strSql.Append(" ,([Province]+[Address]) as ProvinceAddress");//省份和地市
            strSql.Append(" ,[UnitName]");//单位
            strSql.Append(" ,[Address]");//地市
            strSql.Append(" ,[CustomName]");//客管联系人
            strSql.Append(" ,[CustomPhone]");//客管联系电话
            strSql.Append(" ,[TechnicalPerson]");//技术联系人
            strSql.Append(" ,[TechnicalPhone]");//技术联系电话
            strSql.Append(" ,[TechnicalEmail]");//技术联系人邮箱
            strSql.Append(" ,[LoginUser]");//服务端登录用户
            strSql.Append(" ,[Province]");//省份
            strSql.Append(" ,[VersionDes]");//版本号
            // "where 1=1" lets SearchParms append " and UnitName like @Name" without checking for
            // an existing where clause.
            strSql.Append("FROM [Accessuser] where 1=1");
            SqlParameter[] parameters = SearchParms(name, "", strSql);//参数查詢条件
            return dbContext.SqlQuery<Model.View.AccessuserLoadViewModel>(strSql.ToString(), parameters).ToList();
        }

        /// <summary>
        /// Returns the DataId values that Relevance marks as 'hide' on AccessuserList for the given
        /// user, roles or organisations, under any of the three data-authority keys. Roles and Orgs
        /// must not be null, and a null userid becomes an empty string.
        /// </summary>
        public List<string> GetRowControlDataId(string userid, string[] Roles, string[] Orgs)
        {
            List<SqlParameter> rowParameters = new List<SqlParameter>();
            rowParameters.Add(new SqlParameter("@UserId", userid ?? ""));
            string roleIn = AppendInParameters("RowRole", Roles, rowParameters);
            string orgIn = AppendInParameters("RowOrg", Orgs, rowParameters);
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select distinct DataId from ");
            strSql.Append("dbo.Relevance where Description='AccessuserList'");
            strSql.Append("and([Key] = 'UserDataAuthority' or[Key] = 'OrgDataAuthority' or[Key] = 'RoleDataAuthority')");
            strSql.Append("and (FirstId = @UserId or FirstId in (" + roleIn + ") or FirstId in (" + orgIn + "))");
            strSql.Append("and SecondId = 'hide'");
            // SearchParms with empty arguments appends nothing here; its two DBNull parameters are
            // simply sent along with the row parameters.
            SqlParameter[] parameters = SearchParms("","", strSql).Concat(rowParameters).ToArray();//参数查詢条件
            return dbContext.SqlQuery<string>(strSql.ToString(), parameters).ToList();
        }
    }
}
