/*
 * Serves the pages and JSON endpoints for assigning data access rules and resources to tables. The
 * page actions only render views. List builds a table's column picker, either from two fixed label
 * sets or from SQL Server's catalog, and LoadTable redirects list loading to another controller's
 * Load action. The LoadFor* actions serialize what RevelanceManagerApp.GetDataAuthority returns
 * for a user, role or organization, while LoadForResource, Assign and UnAssign read or write the
 * ResourceId column of a row chosen by table name and Id. Most actions first strip "Manager" from
 * the incoming table name, so a client-side name maps to the underlying table.
 */
using Manage.Web.Models;
using Manage.Mvc.Models;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Mvc;
using Infrastructure;
using OpenAuth.App;
using OpenAuth.App.Request;
using OpenAuth.App.Response;
using GlobalAuthDBContext = Manage.Data.ManageDbContext;
using System;
using Manage.Service;
using Manage.Common;
using System.Data.SqlClient;

namespace Manage.Web.Controllers
{
    public class DataAuthorityController : BaseController
    {
        /// <summary>
        /// App, Apps and RevelanceManagerApp are public settable properties that are never assigned
        /// in this class, so they must be set before Load or the LoadFor actions run, or those
        /// calls throw NullReferenceException.
        /// </summary>
        public CategoryApp App { get; set; }
        public firstApp Apps { get; set; }
        public RevelanceManagerApp RevelanceManagerApp { get; set; }
        public DataAuthorityController(IManagerLogService managerLogService) : base(managerLogService)
        { }

        #region 页面发起的请求
        [Authenticate]
        public ActionResult Index()
        {
            return View();
        }

        [Authenticate]
        public ActionResult UserIndex()
        {
            return View();
        }

        [Authenticate]
        public ActionResult RoleIndex()
        {
            return View();
        }

        [Authenticate]
        public ActionResult OrgIndex()
        {
            return View();
        }

        [Authenticate]
        public ActionResult ResourceIndex()
        {
            return View();
        }

        [Authenticate]
        public ActionResult Assign()
        {
            return View();
        }

        /// <summary>
        /// 数据分类选择
        /// </summary>
        /// <returns></returns>
        public string Load([FromUri] QueryCategoriesReq request)
        {
            // Whatever App.All returns for the query replaces the new TableData and is sent back
            // as a JSON string.
            var result = new TableData();
            result = App.All(request);
            return Infrastructure.JsonHelper.Instance.Serialize(result);
        }

        /// <summary>
        /// Builds the column picker for a table and hands it to the view through ViewBag.Data as
        /// id/name pairs, where id is the column name and name is its display label; tablename must
        /// not be null, since Contains is called on it.
        /// </summary>
        public ActionResult List(string tablename)
        {
            // ManagerLog is kept whole, but any other name containing Manager loses every
            // occurrence, so "ManagerRole" becomes "Role" before the lookup.
            if (tablename != "ManagerLog")
            {
                if (tablename.Contains("Manager"))
                {
                    tablename = tablename.Replace("Manager", "");
                }
            }
            using (var dbmodel = new GlobalAuthDBContext())
            {
                List<DataAuthorityModel> res = new List<DataAuthorityModel>();
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // The two list views are not database tables, so their columns are listed by hand
                // as property-name-to-label pairs instead of being read from the catalog.
                if (tablename == "MonitorCenterList")
                {
                    dic.Add("OnlineState", "状态");
                    dic.Add("UnitName", "单位名称");
                    dic.Add("ConcurrencyNum", "并发数");
                    dic.Add("DesktopNum", "桌面总数");
                    dic.Add("CloseNum", "关机数");
                    dic.Add("OpenNum", "开机数");
                    dic.Add("RegisterNum", "已注册数");
                    dic.Add("NotRegisterNum", "未注册数");
                    dic.Add("SessionNum", "会话数");
                    dic.Add("IsException", "是否异常");
                    dic.Add("LastActivityTime", "最后上报时间");
                    foreach (var item in dic)
                    {
                        DataAuthorityModel m = new DataAuthorityModel();
                        m.id = item.Key;
                        m.name = item.Value;
                        res.Add(m);
                    }
                }
                else if (tablename == "AccessuserList")
                {
                    dic.Add("UnitName", "单位名称");
                    dic.Add("LoginUser", "用户名");
                    dic.Add("ProvinceAddress", "所在地");
                    dic.Add("VersionDes", "当前版本");
                    dic.Add("CustomName", "负责人姓名");
                    dic.Add("CustomPhone", "负责人电话");
                    dic.Add("TechnicalPerson", "技术负责人");
                    dic.Add("TechnicalPhone", "技术负责人电话");
                    dic.Add("TechnicalEmail", "技术负责Email");
                    foreach (var item in dic)
                    {
                        DataAuthorityModel m = new DataAuthorityModel();
                        m.id = item.Key;
                        m.name = item.Value;
                        res.Add(m);
                    }
                }
                else
                {
                    // For real tables, the SQL Server catalog supplies every column of the named
                    // table. The LEFT JOIN takes a column's extended property value as its label
                    // and falls back to the column name when there is none. A column with several
                    // extended properties yields one row per property, and an unknown table name
                    // returns no rows.
                    string sql = "SELECT B.name AS id,(CASE WHEN  C.value IS NULL THEN B.name ELSE C.value END) AS name FROM sys.tables A INNER JOIN sys.columns B ON B.object_id = A.object_id LEFT JOIN sys.extended_properties C ON C.major_id = B.object_id AND C.minor_id = B.column_id WHERE A.name = {0}";
                    // SqlQuery binds tablename to {0} as a parameter, so it is compared as a value
                    // rather than spliced into the SQL; the query runs when enumerated below,
                    // while the context is still open.
                    var query = dbmodel.Database.SqlQuery<DataAuthorityModel>(sql, tablename);
                    foreach (var item in query)
                    {
                        res.Add(item);
                    }
                }
                // The view reads this list, and it is filled before the context is disposed.
                ViewBag.Data = res;
            }
            return View();
        }

        /// <summary>
        /// 加载列表
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public RedirectResult LoadTable(string tablename, [FromUri] QueryfirstListReq request)
        {
            // The two synthetic lists are loaded by other controllers: MonitorCenterList goes to
            // Home and AccessuserList to Customer. Any other name is used as the controller name
            // as it stands, without the Manager stripping done elsewhere.
            if (tablename == "MonitorCenterList")
            {
                tablename = "Home";
            }
            else if (tablename == "AccessuserList")
            {
                tablename = "Customer";
            }
            // Example: tablename "Role" with page 2, limit 10 and orgId "x" gives
            // "/Role/Load?page=2&limit=10&orgId=x"; the values are inserted without URL encoding.
            var url = "/" + tablename + "/" + "Load" + $"?page={request.page}&limit={request.limit}&orgId={request.orgId}";
            // Only a path of this site; anything else, such as "//host", goes to the home page.
            return this.Redirect(Url.IsLocalUrl(url) ? url : "/");

        }

        /// <summary>
        /// 加载用户数据权限列表
        /// </summary>
        /// <param name="firstId"></param>
        /// <param name="tablename"></param>
        /// <param name="dataId"></param>
        /// <returns></returns>
        public string LoadForUser(string firstId, string tablename,string dataId)
        {
            // Asks RevelanceManagerApp for the user data-authority entries of tablename and
            // dataId, passing the single firstId wrapped in an array; exceptions from this call
            // are outside the try below and are not handled by it.
            var result = RevelanceManagerApp.GetDataAuthority("UserDataAuthority", true, tablename, dataId, new string[] { firstId });
            try
            {
                var response = new Response<List<string>>()
                {
                    Result = result,
                };
                return Infrastructure.JsonHelper.Instance.Serialize(response);
            }
            catch (Exception ex)
            {
                // On failure, the base controller's Result carries code 500 and the exception
                // message, and that object is serialized in place of the list.
                Result.Code = 500;
                Result.Message = ex.Message;
            }

            return Infrastructure.JsonHelper.Instance.Serialize(Result);
        }

        /// <summary>
        /// 加载角色数据权限列表
        /// </summary>
        /// <param name="appId"></param>
        /// <param name="firstId"></param>
        /// <param name="tablename"></param>
        /// <param name="dataId"></param>
        /// <returns></returns>
        public string LoadForRole(string appId, string firstId, string tablename, string dataId)
        {
            // Same flow as LoadForUser, but with the RoleDataAuthority key.
            var result = RevelanceManagerApp.GetDataAuthority("RoleDataAuthority", true, tablename, dataId, new string[] { firstId });
            try
            {
                var response = new Response<List<string>>()
                {
                    Result = result,
                };
                return Infrastructure.JsonHelper.Instance.Serialize(response);
            }
            catch (Exception ex)
            {
                Result.Code = 500;
                Result.Message = ex.Message;
            }

            return Infrastructure.JsonHelper.Instance.Serialize(Result);
        }

        /// <summary>
        /// 加载机构数据权限列表
        /// </summary>
        /// <param name="appId"></param>
        /// <param name="firstId"></param>
        /// <param name="tablename"></param>
        /// <param name="dataId"></param>
        /// <returns></returns>
        public string LoadForOrg(string appId, string firstId, string tablename, string dataId)
        {
            // Organization variant: same flow with the OrgDataAuthority key.
            var result = RevelanceManagerApp.GetDataAuthority("OrgDataAuthority", true, tablename, dataId, new string[] { firstId });
            try
            {
                var response = new Response<List<string>>()
                {
                    Result = result,
                };
                return Infrastructure.JsonHelper.Instance.Serialize(response);
            }
            catch (Exception ex)
            {
                Result.Code = 500;
                Result.Message = ex.Message;
            }
            return Infrastructure.JsonHelper.Instance.Serialize(Result);
        }

        /// <summary>
        /// 加载资源分配列表
        /// </summary>
        /// <param name="appId"></param>
        /// <param name="firstId"></param>
        /// <param name="tablename"></param>
        /// <returns></returns>
        public string LoadForResource(string appId, string firstId, string tablename)
        {
            try
            {
                // Every "Manager" is stripped here with no exception for ManagerLog, so
                // "ManagerLog" becomes "Log".
                if (tablename.Contains("Manager"))
                {
                    tablename = tablename.Replace("Manager", "");
                }
                using (var dbmodel = new GlobalAuthDBContext())
                {
                    SqlParameter sqlParameter = new SqlParameter("@Id", firstId);
                    // A table name cannot be passed as a parameter, so it is bracket-quoted with
                    // each ] doubled (for example "a]b" becomes [a]]b]), while the Id value goes
                    // through @Id. Each matching row comes back with id = Id and name =
                    // ResourceId.
                    var query = dbmodel.Database.SqlQuery<DataAuthorityModel>("SELECT Id id, ResourceId name FROM [" + tablename.Replace("]", "]]") + "] where  Id= @Id", sqlParameter);
                    // Serializing inside the using enumerates the query while the context is still
                    // open, so the rows are read before disposal.
                    return Infrastructure.JsonHelper.Instance.Serialize(query);
                }
            }
            catch (Exception ex)
            {
                Result.Code = 500;
                Result.Message = ex.Message;
            }
            return Infrastructure.JsonHelper.Instance.Serialize(Result);
        }

        /// <summary>
        /// 资源分配
        /// </summary>
        /// <param name="tablename"></param>
        /// <param name="dataId"></param>
        /// <param name="tags"></param>
        /// <returns></returns>
        [System.Web.Mvc.HttpPost]
        public string Assign(string tablename, string dataId, string tags)
        {
            try
            {
                // Same Manager stripping as LoadForResource, so both actions address the same
                // table for a given client name.
                if (tablename.Contains("Manager"))
                {
                    tablename = tablename.Replace("Manager", "");
                }
                using (var dbmodel = new GlobalAuthDBContext())
                {
                    SqlParameter p0 = new SqlParameter("@ResourceId", tags);
                    SqlParameter p1 = new SqlParameter("@Id", dataId);
                    // tags is written whole into ResourceId, replacing the previous value rather
                    // than appending to it; if no row matches the Id, nothing changes and no error
                    // is raised.
                    dbmodel.Database.ExecuteSqlCommand("UPDATE  [" + tablename.Replace("]", "]]") + "]  SET ResourceId = @ResourceId  WHERE Id = @Id;", p0, p1);
                }
            }
            catch (Exception ex)
            {
                Result.Code = 500;
                Result.Message = ex.Message;
            }
            // Success and failure both return the serialized Result; only the catch sets its code
            // to 500.
            return Infrastructure.JsonHelper.Instance.Serialize(Result);
        }


        /// <summary>
        /// 资源取消分配
        /// </summary>
        /// <param name="tablename"></param>
        /// <param name="dataId"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        [System.Web.Mvc.HttpPost]
        public string UnAssign(string tablename, string dataId, string tag)
        {
            try
            {
                if (tablename.Contains("Manager"))
                {
                    tablename = tablename.Replace("Manager", "");
                }
                using (var dbmodel = new GlobalAuthDBContext())
                {
                    SqlParameter p0 = new SqlParameter("@ResourceId", tag);
                    SqlParameter p1 = new SqlParameter("@Id", dataId);
                    // Sets ResourceId to an empty string on the row with this Id, whatever its
                    // current value was.
                    dbmodel.Database.ExecuteSqlCommand("UPDATE  [" + tablename.Replace("]", "]]") + "]  SET ResourceId = ''  WHERE Id = @Id;", p0, p1);
                }
            }
            catch (Exception ex)
            {
                Result.Code = 500;
                Result.Message = ex.Message;
            }
            return Infrastructure.JsonHelper.Instance.Serialize(Result);

        }
        #endregion
    }
}
