/*
 * Serves the management site's home frame and the data behind its monitoring dashboard: the
 * navigation menu, school (access user) statistics lists and counts, desktop group and machine
 * lists, per-province exception figures for a map, permission lookups, and display settings. Each
 * action reads through the injected services or the App properties, reshapes the rows, and returns
 * a view, an MVC Json result, or a string from JsonHelper. Most data actions split on the current
 * account: "system" (any letter case) gets the plain service query, and any other account gets the
 * row-controlled query keyed on ViewBag.Account, UserId, Role and Org. Paging defaults are applied
 * before each service call, and several actions pass page 1 with int.MaxValue to fetch every row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using OpenAuth.App.Response;
using OpenAuth.App.Request;
using OpenAuth.App;
using Infrastructure;
using AutoMapper;
using Manage.Model.Models;
using Manage.Service;
using System.Security.Principal;
using Manage.Core.Common;
using Manage.Web.ViewModels;
using Manage.Web.Models;
using System.ComponentModel.DataAnnotations;
using Manage.Model.View;
using System.Configuration;

namespace Manage.Web.Controllers
{
    /// <summary>
    /// 主框架页-默认首页
    /// </summary>
    public class HomeController : BaseController
    {
        /// <summary>
        /// Services supplied through the constructor and kept for the life of the controller; the
        /// rest of the class reads them but never reassigns them.
        /// </summary>
        private readonly INavigationService navigationService;
        private readonly IManagerRoleService managerRoleService;
        private readonly IManagerRoleValueService managerRoleValueService;
        private readonly IAccessuserService accessuserService;
        private readonly IDesktopGroupService desktopGroupService;
        private readonly IXenServerStateService xenServerStateService;
        private readonly IMachinesService machinesService;

        /// <summary>
        /// 关系管理。
        /// </summary>
        public RevelanceManagerApp RevelanceManagerApp { get; set; }
        /// <summary>
        /// 用户。
        /// </summary>
        public UserManagerApp userApp { get; set; }
        /// <summary>
        /// 资源。
        /// </summary>
        public ResourceApp resourceApp { get; set; }
        /// <summary>
        /// 资源操作。
        /// </summary>
        public ResourceItemApp ResourceItemApp { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="navigationService">依赖注入</param>
        /// <param name="managerRoleService">依赖注入</param>
        /// <param name="managerRoleValueService"></param>
        /// <param name="accessuserService"></param>
        /// <param name="desktopGroupService"></param>
        /// <param name="xenServerStateService"></param>
        /// <param name="machinesService"></param>
        /// <param name="managerLogService"></param>
        public HomeController(INavigationService navigationService, IManagerRoleService managerRoleService,IManagerRoleValueService managerRoleValueService,
            IAccessuserService accessuserService, IDesktopGroupService desktopGroupService, IXenServerStateService xenServerStateService, IMachinesService machinesService,
            IManagerLogService managerLogService) : base(managerLogService)
        {
            // managerLogService is not stored here; it goes only to the base constructor.
            this.navigationService = navigationService;
            this.managerRoleService= managerRoleService;
            this.managerRoleValueService= managerRoleValueService;
            this.accessuserService = accessuserService;
            this.desktopGroupService = desktopGroupService;
            this.xenServerStateService = xenServerStateService;
            this.machinesService = machinesService;
        }
        /// <summary>
        /// 主页
        /// </summary>
        /// <returns></returns>
        public ActionResult Index()
        {
            // Links each module to its parent by comparing ParentId with Id, so the flat module
            // list of the current user becomes a tree of TreeItem nodes.
            var tree = GenericHelpers.GenerateTree<ModuleView, string>(user.Modules, u => u.Id, u => u.ParentId);
            // The menu is sent to the view as a ready-made HTML string, not as a model.
            ViewBag.NavBar = BuilderNavBar(tree);

            return View();
        }
        /// <summary>
        /// 构建左边的导航栏
        /// </summary>
        /// <param name="modules"></param>
        /// <returns></returns>
        public string BuilderNavBar(IEnumerable<TreeItem<ModuleView>> modules)
        {
            // Builds the HTML recursively: one li per module, with this method called again on its
            // children. For a tree with root A and child B, the output is A's li whose ul.sub-menu
            // holds B's li, and B's li holds an empty ul.sub-menu.
            StringBuilder sb = new StringBuilder();

            foreach (var item in modules)
            {
                // Only a module whose Name is exactly "home" gets the "active open" classes, so
                // that entry starts expanded and highlighted.
                sb.AppendFormat("<li class=\"nav-item start {0}  \">", item.Item.Name == "home" ? "active open" : "");

                // A module with children becomes a toggle with an arrow and no URL. A leaf module
                // calls openUrl with its Url and shows its IconName.
                if (item.Children.Any())
                {
                    // html is always empty here, so the {0} slot in the anchor tag adds nothing.
                    var html = string.Empty;
                    sb.Append(string.Format("<a href=\"javascript:void(0)\" {0} class=\"nav-link nav-toggle\">", html));

                    sb.Append("<i class=\"icon-settings\"></i>");
                    sb.Append(string.Format("<span class=\"title\">{0}</span>", item.Item.Name));
                    sb.Append("<span class=\"arrow\"></span>");
                }
                else
                {
                    sb.Append(string.Format("<a href=\"javascript:void(0)\" onclick=\"openUrl('{0}',this)\" class=\"nav-link\">", item.Item.Url));//所有的功能列表
                    sb.Append(string.Format("<i class=\"layui-icon\" data-icon=\"\">{0}</i>", item.Item.IconName));

                    sb.Append(string.Format("<span class=\"title\">{0}</span>", item.Item.Name));
                }

                sb.Append("</a>");
                // The sub-menu ul is written for leaves too; their recursive call returns an empty
                // string, which leaves an empty list.
                sb.Append("<ul class=\"sub-menu\">");
                sb.Append(BuilderNavBar(item.Children));
                sb.Append("</ul>");
                sb.Append("</li>");
            }
            return sb.ToString();
        }

        #region 首页-我要发送
        /// <summary>
        /// 首页-我要发送
        /// </summary>
        /// <returns></returns>
        public ActionResult Main(int showPage = 0)
        {
            // Main sets the cookie to "1" and UnitList sets it to "0", both with 60 as the third
            // argument, so the most recently opened of the two pages decides the __isShowTable
            // value.
            Utils.WriteCookie("__isShowTable", "1", 60);
            return View();
        }
        /// <summary>
        /// 学校列表
        /// </summary>
        /// <returns></returns>
        public ActionResult UnitList()
        {
            Utils.WriteCookie("__isShowTable", "0", 60);
            return View();
        }
        /// <summary>
        /// 异步加载数据
        /// </summary>
        /// <param name="request">查询条件</param>
        /// <returns>记录集</returns>
        public string Load([System.Web.Http.FromUri] QueryUserListReq request)
        {
            // Loads every statistics row and pages it in memory. For example, page 3 with limit 10
            // orders by LastActivityTime, skips 20 rows and takes 10, while count still reports
            // the full total.
            TableData result = new TableData();
            var statisticsList = accessuserService.StatisticsListLoad();
            result.data = statisticsList.OrderBy(u => u.LastActivityTime)
               .Skip((request.page - 1) * request.limit)
               .Take(request.limit).ToList();
            result.count = statisticsList.Count();
            return Infrastructure.JsonHelper.Instance.Serialize(result);
        }
        /// <summary>
        /// 列表查询
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="keyword"></param>
        /// <param name="province"></param>
        /// <param name="shcoolstatus"></param>
        /// <param name="concurrency"></param>
        /// <param name="nodesktop"></param>
        /// <param name="shutdown"></param>
        /// <param name="norigster"></param>
        /// <param name="havesession"></param>
        /// <param name="haveException"></param>
        /// <param name="orderName"></param>
        /// <param name="orderConcurrencyNum"></param>
        /// <param name="orderDesktopNum"></param>
        /// <param name="orderOpenNum"></param>
        /// <param name="orderRegisterNum"></param>
        /// <param name="orderNotRegisterNum"></param>
        /// <param name="orderCloseNum"></param>
        /// <param name="orderSessionNum"></param>
        /// <param name="orderLastActivityTime"></param>
        /// <param name="orderOnlineState"></param>
        /// <param name="orderIsException"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult SelectList(int pageIndex = 1, int pageSize = 0, string keyword = "", string province = "", string shcoolstatus = "", string concurrency = "", string nodesktop = "", string shutdown = "", string norigster = "", string havesession = "", string haveException ="", string orderName="",
            string orderConcurrencyNum="", string orderDesktopNum="",
        string orderOpenNum="",
       string orderRegisterNum="",
       string orderNotRegisterNum="",
        string orderCloseNum="",
       string orderSessionNum="",
        string orderLastActivityTime="",
        string orderOnlineState="",
        string orderIsException="")
        {
            // Out-of-range paging is corrected, not rejected: pageIndex below 1 becomes 1, and
            // pageSize below 1 becomes the configured default from Utils.GetPageSize. A request
            // with pageSize=0 therefore gets the default size.
            int defaultPageSize = Utils.GetPageSize();

            pageIndex = pageIndex < 1 ? 1 : pageIndex;
            pageSize = pageSize < 1 ? defaultPageSize : pageSize;
            IEnumerable<AccessuserView> dataList = null;
            // The account is lower-cased before the comparison, so "System" and "SYSTEM" also get
            // the unrestricted query.
            if (user.User.Account.ToLower() == "system")
            {
                // The service receives the twenty filter and sort strings positionally. Their
                // order must match the service signature, because every one of them is a string
                // and a misordered argument still compiles.
                dataList = accessuserService.StatisticsList(pageIndex, pageSize, keyword,
                province, shcoolstatus, concurrency, nodesktop, shutdown, norigster, havesession, haveException, orderName, orderConcurrencyNum, orderDesktopNum,
            orderOpenNum,
           orderRegisterNum,
           orderNotRegisterNum,
            orderCloseNum,
           orderSessionNum,
            orderLastActivityTime,
            orderOnlineState,
            orderIsException);
                // An empty page returns result "n" with no data member. The client has to check
                // result before reading data.
                if (!dataList.Any())
                {
                    return Json(new { result = "n", msg = "没有记录" });
                }
                else
                {
                    return Json(new { result = "y", msg = "成功", data = dataList.ToList() });
                }
            }
            else
            {
                // Accounts other than system get the row-controlled variant, which also receives
                // the current account, user id, role and org from ViewBag.
                var rowControlList = accessuserService.StatisticsListForRowControl(pageIndex, pageSize, keyword, ViewBag.Account, ViewBag.UserId, ViewBag.Role, ViewBag.Org,province, shcoolstatus, concurrency, nodesktop, shutdown, norigster, havesession, haveException, orderName, orderConcurrencyNum, orderDesktopNum,
            orderOpenNum,
           orderRegisterNum,
           orderNotRegisterNum,
            orderCloseNum,
           orderSessionNum,
            orderLastActivityTime,
            orderOnlineState,
            orderIsException);
                // The row-controlled variant is checked with Count, so its result is a collection
                // with a Count property; the system branch uses Any on an IEnumerable.
                if (rowControlList.Count == 0)
                {
                    return Json(new { result = "n", msg = "没有记录" });
                }
                else 
                {
                    return Json(new { result = "y", msg = "成功", data = rowControlList });
                }
            }
        }
        /// <summary>
        /// 查询总数
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public JsonResult SelectCount(string keyword = "", string province= "", string shcoolstatus ="", string concurrency = "", string nodesktop = "", string shutdown = "", string norigster = "", string havesession = "", string haveException = "")
        {
            var totalCount = 0;
            // Follows the same system versus row-controlled split as SelectList, so the total
            // matches the list for the same filters.
            if (user.User.Account.ToLower() == "system")
            {
                totalCount = accessuserService.SelectCount(keyword,  province, shcoolstatus, concurrency, nodesktop, shutdown, norigster, havesession, haveException);
                return Json(new { result = "y", msg = "成功", data = totalCount});
            }
            else
            {
                // The argument order differs from StatisticsListForRowControl: here province comes
                // right after keyword, before the ViewBag values.
                var count = accessuserService.SelectCountForRowControl(keyword, province, ViewBag.Account, ViewBag.UserId, ViewBag.Role, ViewBag.Org, shcoolstatus, concurrency, nodesktop, shutdown, norigster, havesession, haveException);
                return Json(new { result = "y", msg = "成功", data = count });
            }
        }
        #endregion

        #region 首页-桌面组数据列表
        /// <summary>
        /// 桌面组数据列表
        /// </summary>
        /// <param name="userId">学校id</param>
        /// <param name="keyword">查询关键字</param>
        /// <returns></returns>
        public ActionResult GroupList(int page = 1, int pageSize = 0, string userId = "", string keyword = "")
        {
            // Paging defaults work as in SelectList: page below 1 becomes 1, and pageSize below 1
            // becomes Utils.GetPageSize.
            int defaultPageSize = Utils.GetPageSize();

            page = page < 1 ? 1 : page;
            pageSize = pageSize < 1 ? defaultPageSize : pageSize;
            // totalCount comes back through the out parameter and is used later to build the
            // pager.
            var dataList = desktopGroupService.GetListByUserId(page, pageSize, userId, keyword, out int totalCount);
            Guid accessUserID;
            // The result of TryParse is not checked. An unparseable userId leaves accessUserID at
            // its default value, and the school and server lookups below still run with it.
            Guid.TryParse(userId, out accessUserID);
            var accessuser = accessuserService.Get(accessUserID);
            ViewData["userInfo"] = accessuser;
            ViewBag.Keyword = keyword;
            ViewBag.UserId = userId;
            var xenServerStateModelList = xenServerStateService.GetListByUserId(accessUserID);
            // Server state models are mapped to view models with AutoMapper before they go to the
            // view through ViewData.
            var xenServerStateViewList = Mapper.Map<List<XenServerStateViewModel>>(xenServerStateModelList);
            ViewData["xenServerStateViewList"] = xenServerStateViewList;
            // The link template carries userId, keyword and pageSize, so paging links keep the
            // current filter. The page number is left as the __id__ token and passed to
            // Utils.OutPageList together with the total and 8.
            string pageHtml = string.Format("/Home/GroupList/?userId={0}&keyword={1}&pageSize={2}&page=__id__", userId, keyword, pageSize);
            ViewBag.PageHtml = Utils.OutPageList(pageSize, page, totalCount, pageHtml, 8);
            return View(dataList);
        }
        #endregion

        /// <summary>
        /// 登出
        /// </summary>
        /// <returns></returns>
        public ActionResult Logout()
        {
            // Clears the three session keys that hold manager info, role and role values, then
            // ends the SSO login, before sending the browser to the login page.
            Session["__manager_info"] = null;
            Session["__manager_role"] = null;
            Session["__manager_role_value_list"] = null;
            OpenAuth.App.SSO.AuthUtil.Logout();

            return RedirectToAction("Login", "Account");
        }

        public ActionResult NewMain()
        {
            return View();
        }

        public ActionResult ProvinceMonitor()
        {
            return View();
        }

        public ActionResult ComputerList()
        {
            return View();
        }

        #region 最新接口
        /// <summary>
        /// 地图各省份统计数据。
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string GetExceptionDataAll(string area)
        {
            // Builds JavaScript-style object text, with unquoted keys, single-quoted strings and a
            // trailing comma after each entry, not strict JSON. The finished text is then
            // serialized as one string, so the client receives a JSON string that it has to
            // evaluate again.
            StringBuilder stb = new StringBuilder();
            // All statistics rows for the area are fetched once, and every count below filters
            // this one list in memory.
            var exceptionAll = accessuserService.StatisticsList(area);
            // "全国" or an empty area selects the national view. Every name in the fixed province
            // list gets an entry, including provinces with no rows, which get zero counts.
            if (area == "全国"|| area =="")
            {
                var provinceList = new string[] { "北京市", "天津市", "上海市", "重庆市", "河北省", "山西省", "内蒙古", "辽宁省", "吉林省", "黑龙江省", "江苏省", "浙江省", "安徽省", "福建省", "江西省", "山东省", "河南省", "湖北省", "湖南省", "广东省", "广西", "海南省", "四川省", "贵州省", "云南省", "西藏", "陕西省", "甘肃省", "青海省", "宁夏", "新疆", "香港", "澳门", "台湾省" };
                stb.Append("[");
                foreach (var province in provinceList)
                {
                    stb.Append("{");
                    stb.Append("name:'" + province + "',");
                    var exceptionByProvince = exceptionAll.Where(u => u.Province == province);
                    // Each value array holds the constant 100, the row count for the province, the
                    // rows with IsException 1, and the rows with IsException 1 and ExceptionLevel
                    // 1. For example, a province with 5 rows, 2 of them marked as exceptions and 1
                    // of those at level 1, gives value:[100,5,2,1].
                    stb.Append("value:[" + 100 + "," + exceptionByProvince.Count() + "," + exceptionByProvince.Where(u => u.IsException == 1).Count() + "," + exceptionByProvince.Where(u => u.IsException == 1 && u.ExceptionLevel == 1).Count() + "]},");
                }
                stb.Append("]");
            }
            else
            {
                stb.Append("[");
                stb.Append("{");
                // The caller-supplied area is passed through JavaScriptStringEncode before it goes
                // inside the quotes. The fixed province names in the other branch are appended as
                // they are.
                stb.Append("name:'" + HttpUtility.JavaScriptStringEncode(area) + "',");
                var exceptionByProvince = exceptionAll.Where(u => u.Province == area);
                stb.Append("value:[" + 100 + "," + exceptionByProvince.Count() + "," + exceptionByProvince.Where(u => u.IsException == 1).Count() + "," + exceptionByProvince.Where(u => u.IsException == 1 && u.ExceptionLevel == 1).Count() + "]},");
                stb.Append("]");
            }
            return Infrastructure.JsonHelper.Instance.Serialize(stb.ToString());
        }

        /// <summary>
        /// 按省份统计异常数据
        /// </summary>
        /// <param name="province"></param>
        /// <returns></returns>
        public string GetExceptionDataAllbyProvince(string province)
        {
            StringBuilder stb = new StringBuilder();
            // Filters by Province after the service query, so only rows whose Province equals the
            // argument exactly are counted.
            var exceptionAll = accessuserService.StatisticsList(province).Where(u => u.Province == province);
            stb.Append("{");
            stb.Append("name:'" + HttpUtility.JavaScriptStringEncode(province) + "',");
            stb.Append("value:[" + 100 + "," + exceptionAll.Count() + "," + exceptionAll.Where(u => u.IsException == 1).Count() + "," + exceptionAll.Where(u => u.IsException == 1 && u.ExceptionLevel == 1).Count() + "]},");
            // Returns the raw fragment with its trailing "}," and does not serialize it, unlike
            // GetExceptionDataAll. The caller receives plain text, not a JSON string.
            return (stb.ToString());
        }
        [HttpGet]
        public string GetStaticsByArea(string area)
        {
            StaticsByAreaModel staticsByAreaModel = new StaticsByAreaModel();
            var exceptionAll = accessuserService.StatisticsList(area);
            // "全国" or an empty area keeps every row. Any other value keeps only the rows whose
            // Province matches.
            var exceptionResult = area == "全国" || area == "" ? exceptionAll : exceptionAll.Where(u => u.Province == area);
            int sceneNumber = 0;
            int hostNumber = 0;
            foreach (var item in exceptionResult)
            {
                // Each school triggers two more service calls, one for its desktop groups and one
                // for its servers, so the time taken grows with the number of schools. For
                // example, two schools with 3 and 1 groups give a SceneNumber of 4.
                var desktopGroupList = desktopGroupService.GetListByUserId(1, int.MaxValue, item.AccessUserID.ToString(), "", out int totalCount);
                sceneNumber += desktopGroupList.Count();

                var xenServerStateModelList = xenServerStateService.GetListByUserId(item.AccessUserID);
                hostNumber += xenServerStateModelList.Count();
            }
            staticsByAreaModel.SchoolNumber = exceptionResult.Count();
            staticsByAreaModel.HostNumber = hostNumber;
            staticsByAreaModel.SceneNumber = sceneNumber;
            // TerminalNumber sums DesktopNum over the same filtered schools, and SchoolNumber is
            // their count.
            staticsByAreaModel.TerminalNumber = exceptionResult.Sum(u => u.DesktopNum);
            return Infrastructure.JsonHelper.Instance.Serialize(staticsByAreaModel);
        }

        [HttpGet]
        public string GetProjectTotalByLevel()
        {
            GetProjectTotalByLevelModel getProjectTotalByLevelModel = new GetProjectTotalByLevelModel();
            // StatisticsListNew is given an empty string, and the totals below are counted over
            // the list it returns.
            var exceptionAll = accessuserService.StatisticsListNew("");
            getProjectTotalByLevelModel.ProjectTotalNumber = exceptionAll.Count();
            getProjectTotalByLevelModel.SlightNumber = exceptionAll.Where(u => u.IsException == 1 && u.ExceptionLevel == 1).Count();
            getProjectTotalByLevelModel.MediumNumber = exceptionAll.Where(u => u.IsException == 1 && u.ExceptionLevel == 2).Count();
            // && binds tighter than ||, so this counts rows that are level 3 exceptions, plus
            // every row with OnlineState 2 whatever its exception fields hold.
            getProjectTotalByLevelModel.BADNumber = exceptionAll.Where(u => u.IsException == 1 && u.ExceptionLevel == 3||u.OnlineState==2).Count();
            return Infrastructure.JsonHelper.Instance.Serialize(getProjectTotalByLevelModel);
        }
        #endregion

        #region 最初的方法
        [HttpGet]
        public string GetExceptionData()
        {
            StringBuilder stb = new StringBuilder();
            var provinceList = new string[]{"北京市", "天津市", "上海市", "重庆市", "河北省", "山西省", "内蒙古", "辽宁省", "吉林省", "黑龙江省", "江苏省", "浙江省", "安徽省", "福建省", "江西省", "山东省", "河南省", "湖北省", "湖南省", "广东省", "广西",  "海南省", "四川省", "贵州省", "云南省", "西藏", "陕西省", "甘肃省", "青海省", "宁夏",  "新疆", "香港", "澳门", "台湾省" };
            stb.Append("[");
            // Makes one service call per province in the fixed list and emits only schools that
            // are exceptions or have OnlineState 2.
            foreach (var station in provinceList)
            {
                var allAccessuserNewView = accessuserService.StatisticsListNew(station);
                foreach (AccessuserNewView mapping in allAccessuserNewView)//本地监管的数据
                {
                    if (mapping.IsException == 1 || mapping.OnlineState == 2)
                    {
                        stb.Append("{");
                        stb.Append("name:'");
                        stb.Append(station + " ");
                        stb.Append(mapping.UnitName + " ");
                        stb.Append(mapping.DesktopNum + "台机器 ");
                        // The not-ready count is added to the label only when NotRegisterNum is
                        // above zero.
                        stb.Append(mapping.NotRegisterNum > 0 ? mapping.NotRegisterNum + "个未就绪 " : "");
                        // OnlineState 2 always gets the 严重异常 label, whatever ExceptionLevel says.
                        // An exception row whose level is not 1, 2 or 3 gets no severity text.
                        if (mapping.OnlineState == 2)
                        {
                            stb.Append("严重异常");
                        }
                        else
                        {
                            if (mapping.ExceptionLevel == 1)
                            {
                                stb.Append("轻微异常");
                            }
                            else if (mapping.ExceptionLevel == 2)
                            {
                                stb.Append("中等异常");
                            }
                            else if (mapping.ExceptionLevel == 3)
                            {
                                stb.Append("严重异常");
                            }
                        }
                        stb.Append("',");
                        // The school's AccessUserID goes in value, so a map click can identify the
                        // school. The province name is repeated in a separate province key.
                        stb.Append("value:'" + mapping.AccessUserID + "',");
                        stb.Append("province:'" + station + "'},");
                    }
                }
            }
            stb.Append("]");
            return Infrastructure.JsonHelper.Instance.Serialize(stb.ToString());
        }
        /// <summary>
        /// 根据省份查询
        /// </summary>
        /// <param name="province"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetAllDataByProvince(string province)
        {
            // Fixed defaults mean this query has no keyword, filters or sort, and the int.MaxValue
            // page size returns every matching row on page 1.
            int pageIndex = 1;
            string keyword = "";
            string concurrency = "";
            string nodesktop = "";
            string shutdown = ""; 
            string norigster = ""; 
            string havesession = ""; 
            string haveException = "";
            string orderName = "";
            string orderConcurrencyNum = "";
            string orderDesktopNum = "";
            string orderOpenNum = "";
            string orderRegisterNum = "";
            IEnumerable<AccessuserView> dataList = null;
            if (user.User.Account.ToLower() == "system")
            {
                // The system account passes the province to the service as a filter.
                dataList = accessuserService.StatisticsList(pageIndex, int.MaxValue, keyword,
               province, concurrency, nodesktop, shutdown, norigster, havesession, haveException,orderName ,
              orderConcurrencyNum, orderDesktopNum,
              orderOpenNum,
              orderRegisterNum);
            }
            else
            {
                // Other accounts pass an empty province to the service and filter by Province in
                // memory afterwards, on the next line.
                dataList = accessuserService.StatisticsListForRowControl(pageIndex, int.MaxValue, keyword,ViewBag.Account, ViewBag.UserId, ViewBag.Role, ViewBag.Org,
                "", concurrency, nodesktop, shutdown, norigster, havesession, haveException, orderName,
              orderConcurrencyNum, orderDesktopNum,
              orderOpenNum,
              orderRegisterNum);
                dataList = dataList.Where(u => u.Province == province);
            }
            // Each school is reduced to a name, its id as value, and IsException as text, in the
            // shape the map expects.
            List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
            foreach (var accessuserView in dataList)
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("name", accessuserView.UnitName);
                dic.Add("value", accessuserView.AccessUserID.ToString());
                dic.Add("IsException", accessuserView.IsException.ToString());
                rows.Add(dic);
            }
            return Infrastructure.JsonHelper.Instance.Serialize(rows);
        }
        /// <summary>
        /// 查询场景数和异常数。
        /// </summary>
        /// <param name="AccessUserID"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetdesktopGroupStatics(string AccessUserID)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Sums over all of the school's desktop groups, fetched as one page of int.MaxValue
            // rows; a school with no groups gives "0" for both sums.
            var dataList = desktopGroupService.GetListByUserId(1, int.MaxValue, AccessUserID, "", out int totalCount);
            dic.Add("DesktopNum", dataList.Sum(u => u.DesktopNum).ToString());
            dic.Add("NotRegisterNum", dataList.Sum(u => u.NotRegisterNum).ToString());
            return Infrastructure.JsonHelper.Instance.Serialize(dic);
        }
        /// <summary>
        /// 查询服务器总数和异常数。
        /// </summary>
        /// <param name="AccessUserID"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetXenServerStatics(Guid AccessUserID)
        {
            var xenServerStateModelList = xenServerStateService.GetListByUserId(AccessUserID);
            var xenServerStateViewList = Mapper.Map<List<XenServerStateViewModel>>(xenServerStateModelList);
            // NormalNumber is the count of all mapped servers, and ExceptionNumber counts the ones
            // whose isAgent is true, so the exception servers are also included in NormalNumber.
            int normalNumber = xenServerStateViewList.Count();
            int exceptionNumber = xenServerStateViewList.Where(u => u.isAgent).Count();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("NormalNumber", normalNumber.ToString());
            dic.Add("ExceptionNumber", exceptionNumber.ToString());
            return Infrastructure.JsonHelper.Instance.Serialize(dic);
        }
        /// <summary>
        /// 查询场景列表
        /// </summary>
        /// <param name="AccessUserID"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetdesktopGroupList(string AccessUserID)
        {
            List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
            // Uses the GetListByUserIdNew query, which takes no paging arguments, and keeps
            // totalCount only because the out parameter is required.
            var dataList = desktopGroupService.GetListByUserIdNew(AccessUserID, out int totalCount);

            foreach (var item in dataList)
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("Name", item.Name);
                dic.Add("DesktopNum", item.DesktopNum.ToString());
                dic.Add("RegisterNum", item.RegisterNum.ToString());
                dic.Add("NotRegisterNum", item.NotRegisterNum.ToString());
                dic.Add("SessionNum", item.SessionNum.ToString());
                dic.Add("Maintaining", item.CountsOfInMaintenMode.ToString());
                string itemIsException = "";
                // Works out a state from maintenance mode and the last activity time. 1 means not
                // in maintenance and active within the last 5 minutes, 2 means not in maintenance
                // and last active more than 5 minutes ago, and 3 covers maintenance mode, an empty
                // time, or a time exactly 5 minutes old. For example, last activity at 10:00 gives
                // 1 at 10:03 and 2 at 10:07. A time that DateTime.Parse cannot read throws and
                // ends the request.
                int state = (!item.InMaintenanceMode) && !string.IsNullOrEmpty(item.LastActivityTime) && (DateTime.Parse(item.LastActivityTime).AddMinutes(5) > DateTime.Now) ? 1 : ((!item.InMaintenanceMode) && (!string.IsNullOrEmpty(item.LastActivityTime)) && (DateTime.Parse(item.LastActivityTime).AddMinutes(5) < DateTime.Now) ? 2 : 3);
                if (state == 2)
                {
                    itemIsException = "离线";
                }
                else if (state == 3)
                {
                    itemIsException = "维护";
                }
                else
                {
                    // The exception label is shown only for active groups. IsException values 0 to
                    // 3 map to the four labels, and any other value leaves the label empty.
                    if (item.IsException == 0)
                    {
                        itemIsException = "正常";
                    }
                    else if (item.IsException == 1)
                    {
                        itemIsException = "轻微异常";
                    }
                    else if (item.IsException == 2)
                    {
                        itemIsException = "中等异常";
                    }
                    else if (item.IsException == 3)
                    {
                        itemIsException = "严重异常";
                    }
                }
                dic.Add("IsException", itemIsException);
                rows.Add(dic);
            }
            return Infrastructure.JsonHelper.Instance.Serialize(rows);
        }
        /// <summary>
        /// 查询活动会话总数
        /// </summary>
        /// <param name="AccessUserID"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetSessionNumCount(string AccessUserID)
        {
            // Adds up SessionNum across every desktop group of the school.
            var dataList = desktopGroupService.GetListByUserId(1, int.MaxValue, AccessUserID, "", out int totalCount);
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("SessionNumber", dataList.Sum(u => u.SessionNum).ToString());
            return Infrastructure.JsonHelper.Instance.Serialize(dic);
        }
        /// <summary>
        /// 查询桌面数量
        /// </summary>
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
        /// <param name="orderConnectionUser"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetComputerListData(int pageIndex = 1, int pageSize = 12, int groupId = 0, int regState = -1, string userId = "", string keyword = "", string orderName = "", string orderMode = "", string orderPowerState = "", string orderReg = "", string orderUserName = "", string orderConnectionUser = "")
        {
            // groupId 0 means all groups of the school. In that case machines are gathered group
            // by group and paged in memory; any other groupId is paged by the machine service
            // itself.
            if (groupId == 0)
            {

                var desktopGroups = desktopGroupService.GetListByUserIdNew(userId, out int totalCount);
                List<MachinesViewModel> computerListAll = new List<MachinesViewModel>();
                foreach (var item in desktopGroups)
                {
                    List<MachinesViewModel> computerlist = Mapper.Map<List<MachinesViewModel>>(machinesService.GetListByPaging(1, int.MaxValue, item.Uid, regState, userId, keyword, orderName, orderMode, orderPowerState, orderReg, orderUserName, orderConnectionUser));
                    foreach (var machine in computerlist)//遍历实体类集合
                    {
                        // Each machine's Name is replaced with its group's DefaultDescription, or
                        // PublishedName when the description is empty. Machines whose group is not
                        // found keep their mapped Name.
                        var desktopGroup = desktopGroupService.Get(machine.DesktopGroupUid);//查询对应uid的实体类
                        if (desktopGroup != null)
                        {
                            machine.Name = string.IsNullOrEmpty(desktopGroup.DefaultDescription) ? desktopGroup.PublishedName : desktopGroup.DefaultDescription;
                            //给实体类查询后的某一属性赋值
                        }
                    }
                    computerListAll.AddRange(computerlist);
                }
                // Paging is corrected after all machines have been collected. pageIndex below 1
                // becomes 1 and pageSize below 1 becomes 12; for example, pageIndex 2 with
                // pageSize 12 returns items 13 to 24.
                pageIndex = pageIndex < 1 ? 1 : pageIndex;
                pageSize = pageSize < 1 ? 12 : pageSize;
                var list = computerListAll.Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();//分页
                // The "n" result depends on the whole collection, not on the page. A page beyond
                // the end returns "y" with an empty data list.
                if (!computerListAll.Any())
                {
                    return Infrastructure.JsonHelper.Instance.Serialize(new { result = "n", msg = "没有记录" });
                }
                else
                {
                    return Infrastructure.JsonHelper.Instance.Serialize(new { result = "y", msg = "成功", data = list });
                }
            }
            else
            {
                pageIndex = pageIndex < 1 ? 1 : pageIndex;
                pageSize = pageSize < 1 ? 12 : pageSize;
                var dataList = machinesService.GetListByPaging(pageIndex, pageSize, groupId, regState, userId, keyword, orderName, orderMode, orderPowerState, orderReg, orderUserName, orderConnectionUser);
                List<MachinesViewModel> computerlist = Mapper.Map<List<MachinesViewModel>>(dataList);
                foreach (var machine in computerlist)//遍历实体类集合
                {
                    var desktopGroup = desktopGroupService.Get(machine.DesktopGroupUid);//查询对应uid的实体类
                    if (desktopGroup != null)
                    {
                        machine.Name = string.IsNullOrEmpty(desktopGroup.DefaultDescription) ? desktopGroup.PublishedName : desktopGroup.DefaultDescription;
                        //给实体类查询后的某一属性赋值
                    }
                }
                // Here emptiness is judged on the service page itself, so a page past the end
                // returns "n".
                if (!dataList.Any())
                {
                    return Infrastructure.JsonHelper.Instance.Serialize(new { result = "n", msg = "没有记录" });
                }
                else
                {
                    return Infrastructure.JsonHelper.Instance.Serialize(new { result = "y", msg = "成功", data = computerlist });
                }
            }

        }

        /// <summary>
        /// 查询桌面开关机数量
        /// </summary>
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
        /// <param name="orderConnectionUser"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetComputerListPowerData(int pageIndex = 1, int pageSize = 12, int groupId = 0, int regState = -1, string userId = "", string keyword = "", string orderName = "", string orderMode = "", string orderPowerState = "", string orderReg = "", string orderUserName = "", string orderConnectionUser = "")
        {
            if (groupId == 0)
            {
                // This action has no all-groups mode: groupId 0 always answers "n".
                return Infrastructure.JsonHelper.Instance.Serialize(new { result = "n", msg = "没有记录" });
            }
            else
            {
                // Keeps only the group whose Uid equals groupId from the school's groups.
                // maintenanceNum counts that group's machines with InMaintenanceMode set, fetched
                // in one page of int.MaxValue rows.
                var desktopGroups = desktopGroupService.GetListByUserIdNew(userId, out int totalCount).Where(u => u.Uid == groupId);
                int maintenanceNum = machinesService.GetListByPaging(1, int.MaxValue, groupId, regState, userId, keyword, orderName, orderMode, orderPowerState, orderReg, orderUserName, orderConnectionUser).Where(u => u.InMaintenanceMode).Count();
                if (!desktopGroups.Any())
                {
                    return Infrastructure.JsonHelper.Instance.Serialize(new { result = "n", msg = "没有记录" });
                }
                else
                {
                    // description comes from the first matching group. openNum is filled from the
                    // NotRegisterNum sum and closeNum from the CloseNum sum.
                    return Infrastructure.JsonHelper.Instance.Serialize(new { result = "y", msg = "成功", description = desktopGroups.FirstOrDefault().Description, openNum = desktopGroups.Sum(u => u.NotRegisterNum), closeNum = desktopGroups.Sum(u => u.CloseNum), maintenanceNum });
                }
            }


        }

        /// <summary>
        /// 根据学校查询场景列表
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetDropDownBySchool(string userId)
        {
            // Returns all of the school's desktop groups unpaged, for filling a drop-down.
            var desktopGroups = desktopGroupService.GetListByUserId(1, int.MaxValue, userId, "", out int totalCount);
            if (!desktopGroups.Any())
            {
                return Infrastructure.JsonHelper.Instance.Serialize(new { result = "n", msg = "没有记录" });
            }
            else
            {
                return Infrastructure.JsonHelper.Instance.Serialize(new { result = "y", msg = "成功", data = desktopGroups });
            }
        }
        /// <summary>
        /// 根据学校ID 查询学校
        /// </summary>
        /// <param name="AccessUserID"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetSchoolInfo(string AccessUserID)
        {
            try
            {
                
                // Guid.Parse throws on a null or badly formed id. That exception, and any failure
                // in the lookup, is caught below and answered with "数据异常".
                var acceessuser = accessuserService.Get(Guid.Parse(AccessUserID));
                return Infrastructure.JsonHelper.Instance.Serialize(new { result = "y", msg = "成功", data = acceessuser });
                
            }
            catch
            {
                return Infrastructure.JsonHelper.Instance.Serialize(new { result = "n", msg = "数据异常" });
            }
        }
        /// <summary>
        /// 左侧菜单任务中心
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string GetMenuData()
        {
            // Builds the same module tree as Index but returns it as JSON, so the client can draw
            // the menu itself.
            var tree = GenericHelpers.GenerateTree<ModuleView, string>(user.Modules, u => u.Id, u => u.ParentId);
            return Infrastructure.JsonHelper.Instance.Serialize(tree);
        }
        #endregion

        #region 关系管理
        /// <summary>
        /// 加载权限。
        /// <param name="firstId">第一个Id</param>
        ///  <param name="tablename">表单名称。</param>
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string LoadAuthorizedByField(string firstId, string tablename)
        {
            // The user-level lookup always keys on ViewBag.UserId, and the role-level lookup on
            // ViewBag.Role. The two lists are merged and duplicates removed, so an id granted both
            // ways appears once.
            firstId = ViewBag.UserId;
            List<string> dataIdList = RevelanceManagerApp.GetField("UserField", true, tablename, firstId);//获取当前用户的。 
            dataIdList.AddRange(RevelanceManagerApp.GetField("RoleField", true, tablename, ViewBag.Role));
            try
            {
                Response<List<string>> result = new Response<List<string>>()
                {
                    //去重
                    Result = dataIdList.Distinct().ToList(),
                };
                return Infrastructure.JsonHelper.Instance.Serialize(result);
            }
            catch (Exception ex)
            {
                // On failure, the Code and Message of the shared Result object are set, and that
                // object is serialized instead of the list.
                Result.Code = 500;
                Result.Message = ex.Message;
            }
            return Infrastructure.JsonHelper.Instance.Serialize(Result);
        }

        /// <summary>
        /// 根据单条数据加载权限
        /// </summary>
        /// <param name="firstId"></param>
        /// <param name="tablename"></param>
        /// <param name="dataId"></param>
        /// <returns></returns>
        [HttpPost]
        public string LoadAuthorizedByRow(string firstId, string tablename, string dataId)
        {
            try
            {
                // Collects data ids granted to the current user, role and org for the table, then
                // removes duplicates. For each remaining id, GetSecondIdlist gathers the
                // permissions recorded for it.
                List<string> dataIdList = RevelanceManagerApp.GetDataAuthorityDataId("UserDataAuthority", true, tablename, ViewBag.UserId);
                dataIdList.AddRange(RevelanceManagerApp.GetDataAuthorityDataId("RoleDataAuthority", true, tablename, ViewBag.Role));
                dataIdList.AddRange(RevelanceManagerApp.GetDataAuthorityDataId("OrgDataAuthority", true, tablename, ViewBag.Org));
                List<string> newList = dataIdList.Distinct().ToList();
                List<LoadAuthorizedByRowModel> result = new List<LoadAuthorizedByRowModel>();
                foreach (var item in newList)
                {
                    LoadAuthorizedByRowModel loadAuthorizedByRowModel = new LoadAuthorizedByRowModel();
                    loadAuthorizedByRowModel.dataId = item;
                    loadAuthorizedByRowModel.SecondIdlist = GetSecondIdlist(item, tablename);
                    result.Add(loadAuthorizedByRowModel);
                }
                return Infrastructure.JsonHelper.Instance.Serialize(result);
            }
            catch (Exception ex)
            {
                Result.Code = 500;
                Result.Message = ex.Message;
            }
            return Infrastructure.JsonHelper.Instance.Serialize(Result);
        }
        public List<string> GetSecondIdlist(string dataId, string tablename)
        {
            // Merges the permissions for one data id from the user, role and org sources, with
            // duplicates removed; it is called once for every id returned by LoadAuthorizedByRow.
            List<string> dataIdList = RevelanceManagerApp.GetDataAuthority("UserDataAuthority", true, tablename, dataId, ViewBag.UserId);
            dataIdList.AddRange(RevelanceManagerApp.GetDataAuthority("RoleDataAuthority", true, tablename, dataId, ViewBag.Role));
            dataIdList.AddRange(RevelanceManagerApp.GetDataAuthority("OrgDataAuthority", true, tablename, dataId, ViewBag.Org));
            return dataIdList.Distinct().ToList();
        }
        /// <summary>
        /// 根据资源加载
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string LoadAuthorizedByResourceId(string tablename)
        {
            try
            {
                List<LoadAuthorizedByRowModel> result = new List<LoadAuthorizedByRowModel>();
                IEnumerable<dynamic> accessusers = null;
                // The access users are read as dynamic, so AccessUserID and ResourceId are
                // resolved at run time. A missing member throws, and the catch below reports it as
                // a 500.
                accessusers = accessuserService.GetList();
                foreach (var item in accessusers)
                {
                    LoadAuthorizedByRowModel loadAuthorizedByRowModel = new LoadAuthorizedByRowModel();
                    loadAuthorizedByRowModel.dataId = item.AccessUserID.ToString();
                    loadAuthorizedByRowModel.SecondIdlist = GetSecondIdlist(item.ResourceId);
                    result.Add(loadAuthorizedByRowModel);
                }
                return Infrastructure.JsonHelper.Instance.Serialize(result);
            }
            catch (Exception ex)
            {
                Result.Code = 500;
                Result.Message = ex.Message;
            }
            return Infrastructure.JsonHelper.Instance.Serialize(Result);
        }
        public List<string> GetSecondIdlist(string ResourceId)
        {
            // Keeps the resource items whose Users text contains the current account, or whose
            // Orgs or Roles text contains the comma-joined ViewBag org or role values. These are
            // substring tests, and the method returns each kept item's Authoritys.
            return ResourceItemApp.GetAllByResourceId(ResourceId).Where(u => u.Users.Contains(user.User.Account) || u.Orgs.Contains(string.Join(",", ViewBag.Org)) || u.Roles.Contains(string.Join(",", ViewBag.Role))).Select(u => u.Authoritys).ToList();
        }
        /// <summary>
        /// 为表格资源加载对应的操作。
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string GetResourceItemList(string ResourceId)
        {
            try
            {
                // Returns every item of the resource as it is, with no filtering by the current
                // user.
                List<ResourceItem> result = ResourceItemApp.GetAllByResourceId(ResourceId);
                return Infrastructure.JsonHelper.Instance.Serialize(result);
            }
            catch (Exception ex)
            {
                Result.Code = 500;
                Result.Message = ex.Message;
            }
            return Infrastructure.JsonHelper.Instance.Serialize(Result);
        }
        #endregion


        #region 用户资源菜单接口
        [HttpPost]
        public string GetUsersList()
        {
            try
            {
                // Only users with Status 0 are listed, and each one is reduced to id, account and
                // name.
                var result = userApp.GetUserList().Where(s => s.Status == 0)
                        .Select(u => new { id = u.Id, account = u.Account, name = u.Name });
                return Infrastructure.JsonHelper.Instance.Serialize(result);
            }
            catch (Exception ex)
            {
                Result.Code = 500;
                Result.Message = ex.Message;
            }
            return Infrastructure.JsonHelper.Instance.Serialize(Result);
        }
        /// <summary>
        /// 为表格资源加载对应的操作。
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string GetResourceList()
        {
            try
            {
                // Drops every resource whose Id contains "system" anywhere. The test is an ordinal
                // substring match, so the letter case must match.
                var result = resourceApp.AllTypes().Where(o => !o.Id.Contains("system"));
                return Infrastructure.JsonHelper.Instance.Serialize(result);
            }
            catch (Exception ex)
            {
                Result.Code = 500;
                Result.Message = ex.Message;
            }
            return Infrastructure.JsonHelper.Instance.Serialize(Result);
        }
        #endregion

        /// <summary>
        /// 获取地图色值相关参数方法
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string GetColorAndTimeSet()
        {
            //地图正常指示器色值
            string mapNormalColor;
            try
            { 
                // A missing or empty setting falls back to "green"; the next setting falls back to
                // "violet" in the same way.
                mapNormalColor = ConfigurationManager.AppSettings["mapNormalColor"];
                if (string.IsNullOrEmpty(mapNormalColor))
                {
                    mapNormalColor = "green";
                }
            }
            catch
            {
                mapNormalColor ="green";
            }
            //地图异常指示器色值
            string mapExceptionColor;
            try
            {
                mapExceptionColor = ConfigurationManager.AppSettings["mapExceptionColor"];
                if (string.IsNullOrEmpty(mapExceptionColor))
                {
                    mapExceptionColor = "violet";
                }
            }
            catch
            {
                mapExceptionColor = "violet";
            }

            //滚动条时间
            int exceptionScrollTime;
            try
            {
                // Convert.ToInt32 turns a missing setting into 0, which is raised to the 3000
                // minimum, while non-numeric text throws and the catch also gives 3000. A setting
                // of 5000 is kept as it is.
                exceptionScrollTime = Convert.ToInt32(ConfigurationManager.AppSettings["exceptionScrollTime"]);
                if (exceptionScrollTime < 3000)
                {
                    exceptionScrollTime =3000;
                }
            }
            catch
            {
                exceptionScrollTime =3000;
            }

            //异常进度条时间
            int serousTime;
            try
            {
                // Values below 1, including a missing setting, become 1.
                serousTime = Convert.ToInt32(ConfigurationManager.AppSettings["serousTime"]);
                if (serousTime < 1)
                {
                    serousTime =1;
                }
            }
            catch
            {
                serousTime =1;
            }

            //界面刷新异常等级数据时间
            int projectExcepitonLevelRefreshTime;
            try
            {
                projectExcepitonLevelRefreshTime = Convert.ToInt32(ConfigurationManager.AppSettings["projectExcepitonLevelRefreshTime"]);
                // Values below 1000 are replaced with 10000, not with 1000. For example, 500
                // becomes 10000 and 1500 is kept.
                if (projectExcepitonLevelRefreshTime < 1000)
                {
                    projectExcepitonLevelRefreshTime = 10000;
                }
            }
            catch
            {
                projectExcepitonLevelRefreshTime = 10000;
            }
            // All five settings are sent as strings, so the client parses the numbers itself.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("mapNormalColor", mapNormalColor);
            dic.Add("mapExceptionColor", mapExceptionColor);
            dic.Add("exceptionScrollTime", exceptionScrollTime.ToString());
            dic.Add("serousTime", serousTime.ToString());
            dic.Add("projectExcepitonLevelRefreshTime", projectExcepitonLevelRefreshTime.ToString());
            return Infrastructure.JsonHelper.Instance.Serialize(dic);
        }

        /// <summary>
        /// 获取服务器系统时间
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string GetServerTime()
        {
            // Uses the server's local time, formatted by the current culture of the request
            // thread, so the text format depends on that culture.
            return DateTime.Now.ToString();
        }
    }
}
