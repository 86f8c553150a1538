/*
 * Backs the field-permission pages. The page actions render views, and All and Load return App.All
 * results as JSON. LoadTable lists the fields of a model or list view so the client can pick among
 * them, while LoadForUser and LoadForRole return the fields already granted through
 * RevelanceManagerApp.GetField. LoadTable resolves a table name first against two fixed lists,
 * then by reflection over OpenAuth.Repository.Domain, and finally over Manage.Model.Models.
 */
using Manage.Mvc.Models;
using Manage.Web.Models;
using Infrastructure;
using OpenAuth.App;
using OpenAuth.App.Request;
using OpenAuth.App.Response;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.Http;
using System.Web.Mvc;
using Manage.Service;
using Manage.Common;

namespace Manage.Web.Controllers
{
    public class FieldController : BaseController
    {
        /// <summary>
        /// These properties are never assigned in this class and must be set before All, Load or
        /// the LoadFor actions run.
        /// </summary>
        public CategoryApp App { get; set; }
        public RevelanceManagerApp RevelanceManagerApp { get; set; }
        public FieldController(IManagerLogService managerLogService) : base(managerLogService)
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
        public ActionResult Assign(string tablename, string type, string id)
        {
            return View();
        }

        /// <summary>
        /// 数据分类选择
        /// </summary>
        /// <returns></returns>
        public string All([FromUri] QueryCategoriesReq request)
        {
            // All and Load have identical bodies: both serialize App.All(request), so either route
            // returns the same data.
            var result = new TableData();
            result = App.All(request);
            return Infrastructure.JsonHelper.Instance.Serialize(result);
        }

        /// <summary>
        /// 字段选择加载
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public string Load([FromUri] QueryCategoriesReq request)
        {
            var result = new TableData();
            result = App.All(request);
            return Infrastructure.JsonHelper.Instance.Serialize(result);
        }

        /// <summary>
        /// 加载对象模型
        /// </summary>
        /// <param name="tablename"></param>
        /// <returns></returns>
        public string LoadTable(string tablename)
        {
            // The result is a TableData whose items carry name (the property name) and, except in
            // the final fallback, notes (a display label).
            Dictionary<string, string> dic;
            try
            {
                dic = new Dictionary<string, string>();
                // The list views have no entity class, so their fields are the fixed key/label
                // pairs; for example, MonitorCenterList yields count 11 with the first item named
                // OnlineState.
                if (tablename == "MonitorCenterList")
                {
                    List<MonitorCenterListModel> data = new List<MonitorCenterListModel>();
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
                        MonitorCenterListModel m = new MonitorCenterListModel();
                        m.name = item.Key;
                        m.notes = item.Value;
                        data.Add(m);
                    }
                    var response = new TableData()
                    {
                        count = data.Count(),
                        data = data,
                    };
                    return JsonHelper.Instance.Serialize(response);
                }
                // AccessuserList yields 9 fixed fields, built the same way.
                if (tablename == "AccessuserList")
                {

                    List<MonitorCenterListModel> data = new List<MonitorCenterListModel>();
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
                        MonitorCenterListModel m = new MonitorCenterListModel();
                        m.name = item.Key;
                        m.notes = item.Value;
                        data.Add(m);
                    }
                    var response = new TableData()
                    {
                        count = data.Count(),
                        data = data,
                    };
                    return JsonHelper.Instance.Serialize(response);
                }
                // Otherwise, an instance of OpenAuth.Repository.Domain.<tablename> is created by
                // reflection and its public properties are listed with empty notes; if creation or
                // reflection throws, the catch below tries the other namespace.
                var tab = ReflectionHelper.CreateInstance<object>("OpenAuth.Repository.Domain." + tablename, "OpenAuth.Repository");
                var props = tab.GetType().GetProperties();
                // The Select is lazy: Count() enumerates it once and serialization enumerates it
                // again.
                var result = props.Select(x => new { name = x.Name, notes = "" });

                var res = new TableData()
                {
                    count = result.Count(),
                    data = result,
                };
                return Infrastructure.JsonHelper.Instance.Serialize(res);
            }
            catch (System.Exception)
            {
                // Fallback to Manage.Model.Models.<tablename> in Manage.Model: the items carry
                // only name, with no notes member, and an exception here is not caught, so a name
                // found in neither namespace fails the request.
                var tab = ReflectionHelper.CreateInstance<object>("Manage.Model.Models." + tablename, "Manage.Model");
                var props = tab.GetType().GetProperties();
                var result = props.Select(x => new { name = x.Name });

                var newRes = new TableData()
                {
                    count = result.Count(),
                    data = result,
                };
                return Infrastructure.JsonHelper.Instance.Serialize(newRes);
            }
        }

        /// <summary>
        /// 加载用户字段列表
        /// </summary>
        /// <param name="firstId"></param>
        /// <param name="tablename"></param>
        /// <returns></returns>
        public string LoadForUser(string firstId, string tablename)
        {
            // Fetches the fields granted to user firstId on tablename through the UserField key;
            // exceptions from this call are raised outside the try below.
            var result = RevelanceManagerApp.GetField("UserField", true, tablename, new string[] { firstId });
            try
            {
                var response = new Response<List<string>>()
                {
                    Result = result,
                };
                return Infrastructure.JsonHelper.Instance.Serialize(response);
            }
            catch (System.Exception ex)
            {
                // On the failure path, Result gets code 500 and the message and is serialized in
                // place of the list.
                Result.Code = 500;
                Result.Message = ex.Message;
            }

            return Infrastructure.JsonHelper.Instance.Serialize(Result);
        }

        /// <summary>
        /// 加载用户角色表
        /// </summary>
        /// <param name="appId"></param>
        /// <param name="firstId"></param>
        /// <param name="tablename"></param>
        /// <returns></returns>
        public string LoadForRole(string appId, string firstId, string tablename)
        {
            // Role variant of LoadForUser, using the RoleField key.
            var result = RevelanceManagerApp.GetField("RoleField", true, tablename, new string[] { firstId });
            try
            {
                var response = new Response<List<string>>()
                {
                    Result = result,
                };
                return Infrastructure.JsonHelper.Instance.Serialize(response);
            }
            catch (System.Exception ex)
            {
                Result.Code = 500;
                Result.Message = ex.Message;
            }

            return Infrastructure.JsonHelper.Instance.Serialize(Result);
        }
        #endregion
    }
}
