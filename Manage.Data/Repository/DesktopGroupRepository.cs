/*
 * Builds raw SQL for desktop group lists and counts with StringBuilder and runs it through the
 * injected IDbContext rather than the inherited repository queries. Each list query numbers rows
 * with ROW_NUMBER in a nested select and then keeps one page by row range. SelectCount and
 * SelectList share the same search helper, so the total and the pages use one filter. The search
 * helpers append optional "and" conditions to the SQL under construction and return the parameters
 * those conditions use, so they must be called while the inner WHERE clause is still open.
 * Caller-supplied ordering is spliced in only after it passes a character whitelist.
 */
using Manage.Data.Infrastructure;
using Manage.Model;
using Manage.Model.Models;
using Manage.Model.View;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Data.SqlClient;

namespace Manage.Data.Repository
{
    public class DesktopGroupRepository : RepositoryBase<DesktopGroup>, IDesktopGroupRepository
    {
        /// <summary>
        /// Runs all of this class's raw SQL queries.
        /// </summary>
        private readonly IDbContext dbContext;
        public DesktopGroupRepository(IDatabaseFactory databaseFactory,IDbContext dbContext)
            : base(databaseFactory)
        {
            this.dbContext = dbContext;
        }
        public int SelectCount(string keyword)
        {
            // Applies the same maintenance-mode and Name filters as SelectList, so the count
            // matches the rows that SelectList pages through.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(*) from DesktopGroup ");
            strSql.Append(" where InMaintenanceMode = 0 ");
            SqlParameter[] parameters = SearchParms(keyword, strSql);
            var res = dbContext.SqlQuery<int>(strSql.ToString(), parameters);
            // count(*) returns a single row, so SingleOrDefault yields that count.
            return res.SingleOrDefault();
        }
        public List<DesktopGroupView> SelectList(int pageIndex, int pageSize, string keyword, string orderby)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from (");
            strSql.Append("select ROW_NUMBER() OVER (");
            // A missing or rejected orderby falls back to the default order. That order puts first
            // the groups whose access user has the most unregistered machines across all of that
            // user's groups.
            if (!string.IsNullOrEmpty(orderby) && IsSafeOrderBy(orderby))
            {
                strSql.Append("order by " + orderby);
            }
            else
            {
                strSql.Append("order by UnitNotRegisterNum desc,NotRegisterNum desc ");
            }
            // Each count column is a correlated subquery on Machines for the current group d.
            // RegisterNum and NotRegisterNum count only machines outside maintenance mode, with
            // RegistrationState 2 and 0 respectively.
            strSql.Append(")AS Row,* from (select Uid,PublishedName Name,InMaintenanceMode,DesktopKind,(select COUNT(*) from Machines where DesktopGroupUid = d.Uid) DesktopNum, ");
            strSql.Append("(select COUNT(*) from Machines where DesktopGroupUid = d.Uid and RegistrationState = 2  and InMaintenanceMode = 0) RegisterNum, ");
            strSql.Append("(select COUNT(*) from Machines where DesktopGroupUid = d.Uid and RegistrationState = 0  and InMaintenanceMode = 0) NotRegisterNum, ");
            strSql.Append("(select COUNT(*) from Machines where DesktopGroupUid in (select dd.Uid from DesktopGroup dd where AccessUserID = d.AccessUserID) and RegistrationState = 0) UnitNotRegisterNum,");
            strSql.Append("(select UnitName from Accessuser where AccessUserID = d.AccessUserID) UnitName ");
            strSql.Append("from DesktopGroup d ");
            strSql.Append("where InMaintenanceMode = 0 ");
            // Must run here, after the inner WHERE and before the closing parentheses, so the
            // optional Name filter lands inside the inner query.
            SqlParameter[] parameters = SearchParms(keyword, strSql);

            strSql.Append(")T) TT ");
            // Row numbers start at 1: pageIndex 3 with pageSize 10 keeps rows 21 to 30.
            strSql.AppendFormat("where TT.Row between {0} and {1}", (pageSize * (pageIndex - 1) + 1), pageIndex * pageSize);
            return dbContext.SqlQuery<DesktopGroupView>(strSql.ToString(), parameters).ToList();
        }

        /// <summary>
        /// Allows only letters, digits, underscores, commas and whitespace. "Name desc,Uid" passes,
        /// while any text with parentheses, quotes or operators is rejected and the caller uses its
        /// default order.
        /// </summary>
        static bool IsSafeOrderBy(string orderby)
        {
            return Regex.IsMatch(orderby, @"^[A-Za-z0-9_,\s]+$");
        }

        SqlParameter[] SearchParms(string keyword,StringBuilder strSql)
        {
            // @Name is always created and set to DBNull when unused, so the returned array matches
            // the SQL whether or not the filter was appended.
            SqlParameter[] parameters = {
					new SqlParameter("@Name", SqlDbType.NVarChar,1000)		};
            parameters[0].Value = DBNull.Value;
            if (!string.IsNullOrEmpty(keyword))
            {
                strSql.Append(" and Name like @Name");
                // A keyword "abc" becomes "%abc%", a contains match under LIKE.
                parameters[0].Value = "%" + keyword + "%";
            }
            return parameters;
        }

        public int SelectCountByUser(string keyword,string userId)
        {
            // Counts DesktopGroup rows, filtered through the overload of SearchParms that takes a
            // keyword and a userId.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(*) from DesktopGroup ");
            strSql.Append(" where 1=1 ");
            SqlParameter[] parameters = SearchParms(keyword, userId, strSql);
            var res = dbContext.SqlQuery<int>(strSql.ToString(), parameters);
            return res.SingleOrDefault();
        }
        public List<UserDesktopGroupView> SelectListByUser(int pageIndex, int pageSize, string userId, string keyword, string orderby="")
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from (");
            strSql.Append("select ROW_NUMBER() OVER (");
            // Uses the same whitelist check as SelectList. The default order puts rows with
            // IsException 1 first, then rows with more unregistered machines.
            if (!string.IsNullOrEmpty(orderby) && IsSafeOrderBy(orderby))
            {
                strSql.Append("order by " + orderby);
            }
            else
            {
                strSql.Append("order by IsException desc,NotRegisterNum desc ");
            }
            // Reads the stored counts from DetectionStateInfo and renames them to the view's
            // property names. Only OpenNum is counted live from Machines, as the same access
            // user's machines in this group with PowerState 4.
            strSql.Append(")AS Row,* from (select DesktopGroupUid Uid,InMaintenMode InMaintenanceMode,DesktopName Name,Description1 Description,");
            strSql.Append("CountsOfTotal DesktopNum,CountsOfregist RegisterNum,CountsOfUnregist NotRegisterNum,CountsOfPowerFault CloseNum,CountsOfSession SessionNum,");
            strSql.Append("(select COUNT(*) from Machines where AccessUserID = d.AccessUserID and DesktopGroupUid = d.DesktopGroupUid and PowerState =4) OpenNum,");
            // IsException is 1 when abnormalLevel exceeds 2 and 0 otherwise, so level 3 gives 1
            // and level 2 gives 0.
            strSql.Append("case when abnormalLevel>2 then 1 else 0 end IsException,");
            // CONVERT style 20 formats the time as yyyy-mm-dd hh:mi:ss.
            strSql.Append("(select CONVERT(varchar(110),LastActivityTime,20) from Accessuser where AccessUserID = d.AccessUserID) LastActivityTime ");
            strSql.Append("from DetectionStateInfo d ");
            strSql.Append("where 1=1 ");
            // Uses SearchParmsNew because this query reads DetectionStateInfo, where the keyword
            // is matched against DesktopName.
            SqlParameter[] parameters = SearchParmsNew(keyword, userId, strSql);
            strSql.Append(")T ) TT ");
            strSql.AppendFormat("where TT.Row between {0} and {1}", (pageSize * (pageIndex - 1) + 1), pageIndex * pageSize);
            return dbContext.SqlQuery<UserDesktopGroupView>(strSql.ToString(), parameters).ToList();
        }
        //获取用户所有桌面组
        public List<UserDesktopGroupView> SelectListByUserNew(string userId)
        {
            // Returns every matching row, with no row range applied. Rows are ordered by
            // IsException and then by unregistered count, and here IsException is a 0 to 4 band
            // rather than a flag.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from (");
            strSql.Append("select ROW_NUMBER() OVER (");
            strSql.Append("order by IsException desc,NotRegisterNum desc ");
            strSql.Append(")AS Row,* from (select DesktopGroupUid Uid,CountsOfInMaintenMode,InMaintenMode InMaintenanceMode,DesktopName Name,Description1 Description,");
            strSql.Append("CountsOfTotal DesktopNum,CountsOfregist RegisterNum,CountsOfUnregist NotRegisterNum,CountsOfPowerFault CloseNum,CountsOfSession SessionNum,");
            strSql.Append("(select COUNT(*) from Machines where AccessUserID = d.AccessUserID and DesktopGroupUid = d.DesktopGroupUid and PowerState =4) OpenNum,");
            // abnormalLevel bands: below 4 gives 0, 4 to 6 gives 1, 7 to 9 gives 2, above 9 gives
            // 3. Any value outside these bands, null included, gives 4.
            strSql.Append("case when abnormalLevel<4 then 0  when  abnormalLevel between 4 and 6  then 1  when  abnormalLevel between 7 and 9 then 2   when  abnormalLevel  >9 then 3  else 4 end IsException,");
            strSql.Append("(select CONVERT(varchar(110),LastActivityTime,20) from Accessuser where AccessUserID = d.AccessUserID) LastActivityTime ");
            strSql.Append("from DetectionStateInfo d ");
            strSql.Append("where 1=1 ");
            // With an empty keyword, only the AccessUserID condition can be appended, so this
            // overload's PublishedName condition never reaches this query.
            SqlParameter[] parameters = SearchParms("", userId, strSql);
              strSql.Append(")T ) TT ");
            return dbContext.SqlQuery<UserDesktopGroupView>(strSql.ToString(), parameters).ToList();
        }

        SqlParameter[] SearchParms(string keyword,string userId, StringBuilder strSql)
        {
            // Both parameters are created up front and default to DBNull, so the array always
            // holds @Name and @AccessUserID even when neither filter is appended.
            SqlParameter[] parameters = {
					new SqlParameter("@Name", SqlDbType.NVarChar,1000),
                    new SqlParameter("@AccessUserID", SqlDbType.UniqueIdentifier,16)
            };
            parameters[0].Value = DBNull.Value;
            parameters[1].Value = DBNull.Value;
            if (!string.IsNullOrEmpty(keyword))
            {
                strSql.Append(" and PublishedName like @Name");
                parameters[0].Value = "%" + keyword + "%";
            }
            if (!string.IsNullOrEmpty(userId))
            {
                Guid accessUserId;
                // The filter is appended whenever userId is non-empty, and the Guid left by
                // TryParse is bound as a UniqueIdentifier.
                Guid.TryParse(userId,out accessUserId);
                strSql.Append(" and AccessUserID = @AccessUserID");
                parameters[1].Value = accessUserId;
            }
            return parameters;
        }
        SqlParameter[] SearchParmsNew(string keyword, string userId, StringBuilder strSql)
        {
            // Works like the overload above, except that the keyword is matched against
            // DesktopName, the name column of DetectionStateInfo.
            SqlParameter[] parameters = {
					new SqlParameter("@Name", SqlDbType.NVarChar,1000),
                    new SqlParameter("@AccessUserID", SqlDbType.UniqueIdentifier,16)
            };
            parameters[0].Value = DBNull.Value;
            parameters[1].Value = DBNull.Value;
            if (!string.IsNullOrEmpty(keyword))
            {
                strSql.Append(" and DesktopName like @Name");
                parameters[0].Value = "%" + keyword + "%";
            }
            if (!string.IsNullOrEmpty(userId))
            {
                Guid accessUserId;
                Guid.TryParse(userId, out accessUserId);
                strSql.Append(" and AccessUserID = @AccessUserID");
                parameters[1].Value = accessUserId;
            }
            return parameters;
        }
        public string SelectDesc(string userId, int groupId)
        {
            StringBuilder strSql = new StringBuilder();
            // Reads Description2 for one access user and desktop group.
            strSql.Append("select Description2 from DetectionStateInfo ");
            strSql.Append(" where AccessUserID = @AccessUserID and DesktopGroupUid = @DesktopGroupUid");
            SqlParameter[] parameters = {
					new SqlParameter("@AccessUserID", SqlDbType.UniqueIdentifier,16),
                    new SqlParameter("@DesktopGroupUid", SqlDbType.Int,4)
             };
            Guid accessUserId;
            Guid.TryParse(userId, out accessUserId);
            parameters[0].Value = accessUserId;
            parameters[1].Value = groupId;
            var res = dbContext.SqlQuery<string>(strSql.ToString(), parameters);
            // SingleOrDefault gives null when no row matches this user and group.
            return res.SingleOrDefault();
        }
    }
}
