/*
 * Serves a monitoring dashboard: a few actions only render views, and the POST actions return JSON
 * strings describing desktop groups, servers, session counts, machine lists, user info and polling
 * timings. Every data action branches on the Islocal setting. When it is "True", data comes from
 * JSON snapshot files under JsonPath (DetectionStateInfo, Accessuser, DesktopGroup, Machines,
 * XenServerState, Catalog); otherwise it comes from the injected services for the supplied user
 * ID. Results are built as dictionaries or anonymous objects and serialized with
 * JsonHelper.Instance, and list replies carry ret "y"/"n" with msg and data. Nothing is shared
 * between requests except the two static settings, and the actions need no particular call order.
 */
using System.Linq;
using System.Web.Mvc;
using System;
using System.Configuration;
using System.Collections.Generic;
using Manage.Service;
using Manage.Model.Models;
using AutoMapper;
using Infrastructure;
using Manage.Web.ViewModels;
using Manage.Model;
using Manage.Model.OPResult;
using Manage.Core;
using System.ComponentModel.DataAnnotations;
using Manage.Model.View;

namespace Manage.Web.Controllers
{
    public class MonitorController : Controller
    {
        /// <summary>
        /// Read once per application domain when the class is first used. Each data action compares
        /// it with the exact string "True", so any other value, including "true" or a missing key,
        /// selects the service-backed branch.
        /// </summary>
        private static string Islocal = ConfigurationManager.AppSettings["Islocal"];
        /// <summary>
        /// Folder of the snapshot files read in local mode; each file path is formed by plain
        /// concatenation of this value, "//" and a file name.
        /// </summary>
        private static string JsonPath = ConfigurationManager.AppSettings["JsonPath"];
        private readonly INavigationService navigationService;
        private readonly IManagerRoleService managerRoleService;
        private readonly IManagerRoleValueService managerRoleValueService;
        private readonly IAccessuserService accessuserService;
        private readonly IDesktopGroupService desktopGroupService;
        /// <summary>
        /// Used only by GetXenServerStatics, in service mode.
        /// </summary>
        private readonly IXenServerStateService xenServerStateService;
        /// <summary>
        /// Used by GetComputerListData; in local mode its monitor query receives the machine list
        /// loaded from Machines.json as its first argument.
        /// </summary>
        private readonly IMachinesService machinesService;

        public MonitorController(
            INavigationService navigationService
            , IManagerRoleService managerRoleService
            , IManagerRoleValueService managerRoleValueService
            , IAccessuserService accessuserService
            , IDesktopGroupService desktopGroupService
            , IXenServerStateService xenServerStateService
            , IMachinesService machinesService
            , IManagerLogService managerLogService
            )
        {
            this.navigationService = navigationService;
            this.managerRoleService = managerRoleService;
            this.managerRoleValueService = managerRoleValueService;
            this.accessuserService = accessuserService;
            this.desktopGroupService = desktopGroupService;
            this.xenServerStateService = xenServerStateService;
            this.machinesService = machinesService;
        }

        /// <summary>
        /// Index and List only render their views; the dashboard data comes from the POST actions
        /// below.
        /// </summary>
        public ActionResult Index()
        {
            return View();
        }

        public ActionResult List()
        {
            return View();
        }

        /// <summary>
        /// 桌面组统计汇总
        /// </summary>
        /// <param name="AccessUserID"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetdesktopGroupStatics(string AccessUserID)
        {
            // The keys DesktopNum and NotRegisterNum are always present; -1 in both means the
            // local file could not be read or summed.
            var dic = new Dictionary<string, string>();
            if (Islocal == "True")
            {
                try
                {
                    string filename = JsonPath + "//DetectionStateInfo.json";
                    List<DetectionStateInfo> detectionStateInfolst = new List<DetectionStateInfo>();
                    // Every entry in the file counts toward the totals, so AccessUserID is not
                    // consulted in local mode. For example, two entries with CountsOfTotal 10 and
                    // 5 give DesktopNum "15".
                    detectionStateInfolst = JsonHelperNew.LoadDeSerializeListFromFile<DetectionStateInfo>(filename);
                    dic.Add("DesktopNum", detectionStateInfolst.Sum(o => o.CountsOfTotal).ToString());
                    dic.Add("NotRegisterNum", detectionStateInfolst.Sum(o => o.CountsOfUnregist).ToString());
                }
                catch
                {
                    dic.Add("DesktopNum", "-1");
                    dic.Add("NotRegisterNum", "-1");
                }
            }
            else
            {
                //获取桌面组信息
                int count;
                // Page 1 with int.MaxValue as the page size lets one call return every group for
                // the user, so the two sums cover all of them. A null sequence or a service
                // failure is not caught and propagates out of the action.
                var UserDesktopGrouplst = desktopGroupService.GetListByUserId(1, int.MaxValue, AccessUserID, "", out count);
                dic.Add("DesktopNum", UserDesktopGrouplst.Sum(u => u.DesktopNum).ToString());
                dic.Add("NotRegisterNum", UserDesktopGrouplst.Sum(u => u.NotRegisterNum).ToString());
            }
            return JsonHelper.Instance.Serialize(dic);
        }

        /// <summary>
        /// 服务器统计汇总
        /// </summary>
        /// <param name="AccessUserID"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetXenServerStatics(string AccessUserID)
        {
            var dic = new Dictionary<string, string>();
            if (Islocal == "True")
            {
                try
                {
                    string filename = JsonPath + "//XenServerState.json";
                    List<XenServerState> xenServerStatelst = new List<XenServerState>();
                    xenServerStatelst = JsonHelperNew.LoadDeSerializeListFromFile<XenServerState>(filename);
                    // NormalNumber is the count of all entries, and ExceptionNumber counts only
                    // those with isAgent true, so it is a subset. For example, 8 servers with 3
                    // flagged give "8" and "3".
                    var NormalNumber = xenServerStatelst.Count();
                    var ExceptionNumber = xenServerStatelst.Where(u => u.isAgent == true).Count();
                    dic.Add("NormalNumber", NormalNumber.ToString());
                    dic.Add("ExceptionNumber", ExceptionNumber.ToString());
                }
                catch
                {
                    // -1 for both keys marks a failed read or deserialization of
                    // XenServerState.json.
                    dic.Add("NormalNumber", "-1");
                    dic.Add("ExceptionNumber", "-1");
                }
            }
            else
            {
                //获取服务器信息
                var xenServerState = Mapper.Map<List<XenServerStateViewModel>>(xenServerStateService.GetListByUserId(Guid.Parse(AccessUserID)));
                // Guid.Parse in the mapping call above sits outside any try block, so a missing or
                // malformed AccessUserID throws out of the action instead of yielding -1 values.
                var NormalNumber = xenServerState.Count();
                var ExceptionNumber = xenServerState.Where(u => u.isAgent == true).Count();
                dic.Add("NormalNumber", NormalNumber.ToString());
                dic.Add("ExceptionNumber", ExceptionNumber.ToString());
            }
           
            return JsonHelper.Instance.Serialize(dic);
        }
        /// <summary>
        /// 桌面组列表
        /// </summary>
        /// <param name="AccessUserID"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetdesktopGroupList(string AccessUserID)
        {
            // Each row is a dictionary with Name, DesktopNum, RegisterNum, NotRegisterNum,
            // SessionNum, Maintaining and IsException, built the same way in both branches so the
            // client sees one shape.
            var rows = new List<Dictionary<string, string>>();
            if (Islocal == "True")
            {
                // Any failure inside this block is swallowed by the empty catch, so the response
                // holds whatever rows were finished before the error, possibly none.
                try
                {
                    string filename = JsonPath + "//DetectionStateInfo.json";
                    string accessuserfilename = JsonPath + "//Accessuser.json";
                    // Only one Accessuser object is read, so its maintenance flag and
                    // LastActivityTime give every row the same online, offline or maintenance
                    // state.
                    Accessuser accessuser = JsonHelperNew.LoadDeSerializeObjFromFile<Accessuser>(accessuserfilename);
                    // The projection keeps only the fields used for the rows. It is deferred and
                    // runs as the foreach below enumerates it.
                    var detectionStateInfolstNew = JsonHelperNew.LoadDeSerializeListFromFile<DetectionStateInfo>(filename).Select(u => new
                     {
                         u.DesktopName,
                         u.CountsOfTotal,
                         u.CountsOfregist,
                         u.CountsOfUnregist,
                         u.CountsOfSession,
                         u.abnormalLevel,
                         u.CountsOfInMaintenMode
                     });
                    foreach (var item in detectionStateInfolstNew)
                    {
                        var d = new Dictionary<string, string>();
                        d.Add("Name", item.DesktopName);
                        d.Add("DesktopNum", item.CountsOfTotal.ToString());
                        d.Add("RegisterNum", item.CountsOfregist.ToString());
                        d.Add("NotRegisterNum", item.CountsOfUnregist.ToString());
                        d.Add("SessionNum", item.CountsOfSession.ToString());
                        d.Add("Maintaining", item.CountsOfInMaintenMode.ToString());

                        // IsException stays an empty string only if none of the branches below
                        // matches.
                        string IsException = "";
                        int colorsign;
                        // colorsign is 1 when the user is not in maintenance and was active within
                        // five minutes. With activity at 10:00, a check at 10:03 compares 10:05 >
                        // 10:03 and gives 1, while a check at 10:07 gives 2. A null
                        // LastActivityTime prints as an empty string, so both tests fail and the
                        // result is 3, as it is for any non-zero InMaintenanceMode.
                        if (accessuser.InMaintenanceMode == 0 && !string.IsNullOrEmpty(accessuser.LastActivityTime.ToString()) && accessuser.LastActivityTime.Value.AddMinutes(5) > DateTime.Now)
                        {
                            colorsign = 1;
                        }
                        else if (accessuser.InMaintenanceMode == 0 && !string.IsNullOrEmpty(accessuser.LastActivityTime.ToString()) && accessuser.LastActivityTime.Value.AddMinutes(5) < DateTime.Now)
                        {
                            colorsign = 2;
                        }
                        else
                        {
                            colorsign = 3;
                        }
                        // Offline (colorsign 2) and maintenance (colorsign 3) take precedence;
                        // abnormalLevel is consulted only when colorsign is 1.
                        if (colorsign == 2) //离线
                        {
                            IsException = "离线";
                        }
                        else if (colorsign == 3) //维护
                        {
                            IsException = "维护";
                        }
                        else if (item.abnormalLevel < 4)
                        {
                            IsException = "正常";
                        }
                        else if (item.abnormalLevel >= 4 && item.abnormalLevel <= 6)
                        {
                            IsException = "轻微异常";
                        }
                        else if (item.abnormalLevel >= 7 && item.abnormalLevel <= 9)
                        {
                            IsException = "中等异常";
                        }
                        else if (item.abnormalLevel >= 10)
                        {
                            IsException = "严重异常";
                        }
                        d.Add("IsException", IsException);
                        rows.Add(d);
                    }
                }
                catch (Exception)
                {

                }
            }
            else
            {
                //获取桌面组信息
                int count;
                // In this mode each group carries its own InMaintenanceMode flag and a string
                // LastActivityTime, so the state is decided per group rather than once for the
                // user.
                var UserDesktopGrouplst = desktopGroupService.GetListByUserIdNew(AccessUserID, out count);
                foreach (var item in UserDesktopGrouplst)
                {
                    var dicitem = new Dictionary<string, string>();
                    dicitem.Add("Name", item.Name);
                    dicitem.Add("DesktopNum", item.DesktopNum.ToString());
                    dicitem.Add("RegisterNum", item.RegisterNum.ToString());
                    dicitem.Add("NotRegisterNum", item.NotRegisterNum.ToString());
                    dicitem.Add("SessionNum", item.SessionNum.ToString());
                    dicitem.Add("Maintaining", item.CountsOfInMaintenMode.ToString());
                    string IsException = "";
                    int colorsign;
                    // The rule matches the local branch: not in maintenance and active within five
                    // minutes gives 1, older activity gives 2, and anything else gives 3.
                    // DateTime.Parse runs on the stored string, so a non-empty value that is not a
                    // date throws out of the action.
                    if (item.InMaintenanceMode == false && !string.IsNullOrEmpty(item.LastActivityTime) && DateTime.Parse(item.LastActivityTime).AddMinutes(5) > DateTime.Now)
                    {
                        colorsign = 1;
                    }
                    else if (item.InMaintenanceMode == false && !string.IsNullOrEmpty(item.LastActivityTime) && DateTime.Parse(item.LastActivityTime).AddMinutes(5) < DateTime.Now)
                    {
                        colorsign = 2;
                    }
                    else
                    {
                        colorsign = 3;
                    }
                    if (colorsign == 2) //离线
                    {
                        IsException = "离线";
                    }
                    else if (colorsign == 3) //维护
                    {
                        IsException = "维护";
                    }
                    else if (item.IsException == 0)
                    {
                        IsException = "正常";
                    }
                    else if (item.IsException == 1)
                    {
                        IsException = "轻微异常";
                    }
                    else if (item.IsException == 2)
                    {
                        IsException = "中等异常";
                    }
                    else if (item.IsException == 3)
                    {
                        IsException = "严重异常";
                    }
                    dicitem.Add("IsException", IsException);
                    rows.Add(dicitem);
                }
            }
            // Serialized as a JSON array, which is empty when there are no groups or when the
            // local read failed before the first row.
            return JsonHelper.Instance.Serialize(rows);
        }

        /// <summary>
        /// 在线数统计
        /// </summary>
        /// <param name="AccessUserID"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetSessionNumCount(string AccessUserID)
        {
            var dic = new Dictionary<string, string>();
            if (Islocal == "True")
            {
                try
                {
                    string filename = JsonPath + "//DetectionStateInfo.json";
                    List<DetectionStateInfo> detectionStateInfolst = new List<DetectionStateInfo>();
                    detectionStateInfolst = JsonHelperNew.LoadDeSerializeListFromFile<DetectionStateInfo>(filename);
                    // Sums CountsOfSession over every entry in the file; for example, 4 and 6 give
                    // "10". A read failure yields "-1".
                    var SessionNumber = detectionStateInfolst.Sum(u => u.CountsOfSession).ToString();
                    dic.Add("SessionNumber", SessionNumber);
                }
                catch
                {
                    dic.Add("SessionNumber", "-1");
                }
            }
            else
            {
                //获取桌面组信息
                int count;
                // Uses the same single full-size page as GetdesktopGroupStatics and sums
                // SessionNum over the groups returned.
                var UserDesktopGrouplst = desktopGroupService.GetListByUserId(1, int.MaxValue, AccessUserID, "", out count);
                var SessionNumber = UserDesktopGrouplst.Sum(u => u.SessionNum).ToString();
                dic.Add("SessionNumber", SessionNumber);
            }
            return Infrastructure.JsonHelper.Instance.Serialize(dic);
        }

        /// <summary>
        /// 桌面信息列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="groupId">桌面组组Uid</param>
        /// <param name="regState">注册状态(0未注册，1已注册，其他则查全部)</param>
        /// <param name="userId"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetComputerListData(
            int pageIndex = 1
            , int pageSize = 12
            , int groupId = 0
            , int regState = -1
            , string userId = ""
            , string keyword = ""
            , string orderName = ""
            , string orderMode = ""
            , string orderPowerState = ""
            , string orderReg = ""
            , string orderUserName = ""
            , string orderConnectionUser = ""
            )
        {
            // Four paths: local or service mode, each split on groupId. A groupId of 0 gathers
            // every group's machines and pages them here in memory; any other groupId passes
            // pageIndex and pageSize to the query for that one group. The local file reads are not
            // wrapped in try, so a missing or invalid file throws out of the action.
            if (Islocal == "True")
            {
                if (groupId == 0)
                {
                    // Each file is loaded once per request, and the lists and the user object are
                    // reused across the loop below.
                    string filename = JsonPath + "//DetectionStateInfo.json";
                    string desktopgroupfilename = JsonPath + "//DesktopGroup.json";
                    string deskltopmachinesinfofilename = JsonPath + "//Machines.json";
                    List<DetectionStateInfo> detectionStateInfolst = new List<DetectionStateInfo>();
                    List<DesktopGroup> desktopGrouplstold = new List<DesktopGroup>();
                    List<Manage.Model.Models.Machines> machineslst = new List<Manage.Model.Models.Machines>();
                    detectionStateInfolst = JsonHelperNew.LoadDeSerializeListFromFile<DetectionStateInfo>(filename);
                    desktopGrouplstold = JsonHelperNew.LoadDeSerializeListFromFile<DesktopGroup>(desktopgroupfilename);
                    machineslst = JsonHelperNew.LoadDeSerializeListFromFile<Manage.Model.Models.Machines>(deskltopmachinesinfofilename);
                    string accessuserfilename =JsonPath + "//Accessuser.json";
                    // In local mode the user ID comes from Accessuser.json, so the userId
                    // parameter is not consulted.
                    Accessuser users=JsonHelperNew.LoadDeSerializeObjFromFile<Accessuser>(accessuserfilename);
                    //桌面组信息对应的信息
                    var desktopnameinfolst = detectionStateInfolst.Select(u => new
                    {
                        u.DesktopGroupUid,
                        u.DesktopName,
                        CountOfTotal= u.CountsOfTotal,
                        CountOfRegist= u.CountsOfregist,
                        CountOfUnRegist= u.CountsOfUnregist,
                        OpenCount= GetOpenNum(users.AccessUserID.ToString(), u.DesktopGroupUid, machineslst),
                        u.InMaintenMode,
                        SessionCount= u.CountsOfSession,
                        CountsOfPowerFault= u.CountsOfPowerFault,
                        LastActivityTime=users.LastActivityTime,
                        IsException= GetIsException(u.abnormalLevel),
                        Description= u.Description1,
                    });
                    //所有电脑组对应的电脑列表
                    List<Manage.Web.ViewModels.MachinesViewModel> totallist_machindes = new List<MachinesViewModel>();
                    // Enumerating desktopnameinfolst runs its projection, which calls GetOpenNum
                    // and GetIsException for each entry, although only DesktopGroupUid is read
                    // here. Each group's machines are fetched as one page of size int.MaxValue,
                    // mapped to view models, renamed, and then appended.
                    foreach (var item in desktopnameinfolst)
                    {
                        var machinelst = Mapper.Map<List<MachinesViewModel>>(machinesService.GetListByPagingByMonitor(machineslst, 1, int.MaxValue, item.DesktopGroupUid, regState, users.AccessUserID.ToString(), keyword, orderName, orderMode, orderPowerState, orderReg, orderUserName, orderConnectionUser));
                        foreach (var item2 in machinelst)
                        {
                            // Linear search of the group list for each machine; a machine whose
                            // group is not found keeps its mapped Name and catalog name.
                            var desktopgroup = desktopGrouplstold.Where(u => u.Uid == item2.DesktopGroupUid).FirstOrDefault();
                            if (desktopgroup != null)
                            {
                                // The display name prefers DefaultDescription and falls back to
                                // PublishedName when it is null or empty.
                                item2.Name = string.IsNullOrEmpty(desktopgroup.DefaultDescription) ? desktopgroup.PublishedName : desktopgroup.DefaultDescription;
                                // Only this path translates _CatalogName, and GetCatalogName
                                // reloads Catalog.json on every call, once per matched machine.
                                item2._CatalogName = GetCatalogName(item2._CatalogName);
                            }
                        }
                        totallist_machindes.AddRange(machinelst);
                    }
                    // A pageIndex of 0 or below becomes 1, and a pageSize below 1 becomes 12.
                    pageIndex = pageIndex < 1 ? 1 : pageIndex;
                    pageSize = pageSize < 1 ? 12 : pageSize;
                    // For example, with 30 machines, pageIndex 3 and pageSize 12 skip 24 and take
                    // the last 6; pageIndex 4 skips 36 and returns an empty list.
                    var totalcountmachines = totallist_machindes.Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
                    // The "no records" reply tests the whole combined list, so a page past the end
                    // still returns ret "y" with an empty data array as long as any machines
                    // exist.
                    if (!totallist_machindes.Any())
                    {
                        return JsonHelper.Instance.Serialize(new { ret = "n", msg = "没有记录" });
                    }
                    return JsonHelper.Instance.Serialize(new { ret = "y", msg = "成功", data = totalcountmachines });
                }
                else
                {
                    {
                        string desktopgroupfilename = JsonPath + "//DesktopGroup.json";
                        List<DesktopGroup> desktopGrouplstold = new List<DesktopGroup>();
                        desktopGrouplstold = JsonHelperNew.LoadDeSerializeListFromFile<DesktopGroup>(desktopgroupfilename);
                        string deskltopmachinesinfofilename = JsonPath + "//Machines.json";
                        List<Manage.Model.Models.Machines> machineslst = new List<Manage.Model.Models.Machines>();
                        machineslst = JsonHelperNew.LoadDeSerializeListFromFile<Manage.Model.Models.Machines>(deskltopmachinesinfofilename);
                        string accessuserfilename = JsonPath + "//Accessuser.json";
                        Accessuser users = JsonHelperNew.LoadDeSerializeObjFromFile<Accessuser>(accessuserfilename);
                        pageIndex = pageIndex < 1 ? 1 : pageIndex;
                        pageSize = pageSize < 1 ? 12 : pageSize;
                        // Paging is delegated here: the clamped pageIndex and pageSize go to the
                        // query together with groupId.
                        var machineinfolst = machinesService.GetListByPagingByMonitor(machineslst, pageIndex, pageSize, groupId, regState, users.AccessUserID.ToString(), keyword, orderName, orderMode, orderPowerState, orderReg, orderUserName, orderConnectionUser);
                        var machinelst = Mapper.Map<List<MachinesViewModel>>(machineinfolst);
                        foreach (var item in machinelst)
                        {
                            var desktopgroup = desktopGrouplstold.Where(u => u.Uid == item.DesktopGroupUid).FirstOrDefault();
                            if (desktopgroup != null)
                            {
                                // Catalog names are left as mapped on this path.
                                item.Name = string.IsNullOrEmpty(desktopgroup.DefaultDescription) ? desktopgroup.PublishedName : desktopgroup.DefaultDescription;
                            }
                        }
                        // The emptiness test uses the returned page itself, so a page past the end
                        // gives ret "n", unlike the all-groups path.
                        if (!machineinfolst.Any())
                        {
                            return JsonHelper.Instance.Serialize(new { ret = "n", msg = "没有记录" });
                        }
                        return JsonHelper.Instance.Serialize(new { ret = "y", msg = "成功", data = machinelst });
                    }
                }
            }
            else
            {
                if (groupId == 0)
                {
                    //获取桌面组信息
                    int count;
                    // Mirrors the local all-groups path but reads through the services and takes
                    // the user from userId. Each group is queried for all of its machines before
                    // paging in memory.
                    var UserDesktopGrouplst = desktopGroupService.GetListByUserIdNew(userId, out count);
                    List<MachinesViewModel> totallist_machindes = new List<MachinesViewModel>();
                    foreach (var item in UserDesktopGrouplst)
                    {
                        var machinelst = Mapper.Map<List<MachinesViewModel>>(machinesService.GetListByPaging(1, int.MaxValue, item.Uid, regState, userId, keyword, orderName, orderMode, orderPowerState, orderReg, orderUserName, orderConnectionUser));
                        foreach (var item2 in machinelst)
                        {
                            // One desktopGroupService.Get call per machine resolves its display
                            // name; a null result leaves the mapped Name as it is.
                            var desktopgroup = desktopGroupService.Get(item2.DesktopGroupUid);
                            if (desktopgroup != null)
                            {
                                item2.Name = string.IsNullOrEmpty(desktopgroup.DefaultDescription) ? desktopgroup.PublishedName : desktopgroup.DefaultDescription;
                            }
                        }
                        totallist_machindes.AddRange(machinelst);
                    }
                    // Same clamping and Skip/Take arithmetic as the local all-groups path.
                    pageIndex = pageIndex < 1 ? 1 : pageIndex;
                    pageSize = pageSize < 1 ? 12 : pageSize;
                    var totalcountmachines = totallist_machindes.Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
                    if (!totallist_machindes.Any())
                    {
                        return JsonHelper.Instance.Serialize(new { ret = "n", msg = "没有记录" });
                    }
                    return JsonHelper.Instance.Serialize(new { ret = "y", msg = "成功", data = totalcountmachines });
                }
                else
                {
                    {
                        pageIndex = pageIndex < 1 ? 1 : pageIndex;
                        pageSize = pageSize < 1 ? 12 : pageSize;
                        // The service receives the clamped paging values and returns only the
                        // requested page for groupId.
                        var machineinfolst = machinesService.GetListByPaging(pageIndex, pageSize, groupId, regState, userId, keyword, orderName, orderMode, orderPowerState, orderReg, orderUserName, orderConnectionUser);
                        var machinelst = Mapper.Map<List<MachinesViewModel>>(machineinfolst);
                        foreach (var item in machinelst)
                        {
                            var desktopgroup = desktopGroupService.Get(item.DesktopGroupUid);
                            if (desktopgroup != null)
                            {
                                item.Name = string.IsNullOrEmpty(desktopgroup.DefaultDescription) ? desktopgroup.PublishedName : desktopgroup.DefaultDescription;
                            }
                        }
                        // As in local mode, an empty page, including one past the end, gives ret
                        // "n".
                        if (!machineinfolst.Any())
                        {
                            return JsonHelper.Instance.Serialize(new { ret = "n", msg = "没有记录" });
                        }
                        return JsonHelper.Instance.Serialize(new { ret = "y", msg = "成功", data = machinelst });
                    }
                }
            }
        }

        //获取目录名
        private string GetCatalogName(string _CatalogName)
        {
            string filename = JsonPath + "//Catalog.json";
            List<Catalog> catalogold = new List<Catalog>();
            // Reloaded from disk on each call. The first entry whose DisplayName equals the
            // argument supplies its Description, and a match with a null Description also returns
            // the input unchanged.
            catalogold = JsonHelperNew.LoadDeSerializeListFromFile<Catalog>(filename);
            // A name with no entry in the catalog file stays as it is.
            return catalogold.Where(u => u.DisplayName == _CatalogName).FirstOrDefault()?.Description ?? _CatalogName;
        }
        //在线数
        public string GetOpenNum(string userId, int uid, List<Manage.Model.Models.Machines> machineslst)
        {
            // Counts the machines in machineslst that belong to the parsed user and to group uid,
            // returned as a string such as "3". Guid.Parse runs again for every element and throws
            // on a malformed userId.
            return machineslst.Where(u => u.AccessUserID == Guid.Parse(userId) && u.DesktopGroupUid==uid).Count().ToString();
        }
        //异常等级
        public string GetIsException(int id)
        {
            // Bands mirror the local labels in GetdesktopGroupList: below 4 gives "0", 4–6 gives
            // "1", 7–9 gives "2" and above 9 gives "3". For example, 5 gives "1".
            string _isException="";
            if (id < 4)
            {
                _isException = "0";
            }
            else if (id<=6&&id>=4)
            {
                _isException = "1";
            }
            else if (id <= 9 && id >= 7)
            {
                _isException = "2";
            }
            else if (id > 9)
            {
                _isException = "3";
            }
            else
            {
                _isException = "4";
            }
            return _isException;
        }

        [HttpPost]
        public string GetSchoolInfo(string AccessUserID)
        {
            // Local mode returns the whole Accessuser object from the file and ignores
            // AccessUserID; service mode looks the user up by that ID. Both turn any exception,
            // including a malformed GUID, into ret "n".
            if (Islocal == "True")
            {
                try
                {
                    string accessuserfilename = JsonPath + "//Accessuser.json";
                    Accessuser users = JsonHelperNew.LoadDeSerializeObjFromFile<Accessuser>(accessuserfilename);
                    return JsonHelper.Instance.Serialize(new { ret = "y", msg = "成功", data = users });
                }
                catch (Exception)
                {
                    return JsonHelper.Instance.Serialize(new { ret = "n", msg = "数据异常" });
                }
            }
            else
            {
                try
                {
                    var userinfo = accessuserService.Get(Guid.Parse(AccessUserID));
                    return JsonHelper.Instance.Serialize(new { ret = "y", msg = "成功", data = userinfo });
                }
                catch 
                {
                    return JsonHelper.Instance.Serialize(new { ret = "n", msg = "数据异常" });
                }
            }
        }

        /// <summary>
        /// 动态配置轮询时间
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string GetTimeSet()
        {
            // Each setting is parsed on its own and replaced by a default when it is missing, not
            // a number, or out of range, so the reply always holds all four keys.
            int tableScrollTime = 0;    //table翻页速度
            int sessionScrollTime = 0;  //左侧导航列表左右滚动速度
            int allRefreshTime = 0;     //全体刷新时间
            int listScrollTime = 0;     //左侧导航列表滚动速度

            //设置tableTime = 重载页面间隔 + 其他请求时间
            try
            {
                // Accepted range is 20–100: "50" stays 50, while "150" or "10" becomes 30. A
                // missing key makes int.Parse throw, and the catch also gives 30.
                tableScrollTime = int.Parse(ConfigurationManager.AppSettings["tableScrollTime"]);
                if (tableScrollTime > 100 || tableScrollTime < 20)
                {
                    tableScrollTime = 30;
                }
            }
            catch
            {
                tableScrollTime = 30;
            }

            //设置左侧导航滚动速度
            try
            {
                // Only a lower bound applies: 0 or a negative value becomes 1, and a missing or
                // non-numeric value also gives 1.
                sessionScrollTime = int.Parse(ConfigurationManager.AppSettings["sessionScrollTime"]);
                if (sessionScrollTime < 1)
                {
                    sessionScrollTime = 1;
                }
            }
            catch
            {
                sessionScrollTime = 1;
            }

            //设置全局刷新时间
            try
            {
                // Floor of 3000 with no upper limit: "1000" becomes 3000, and "5000" stays 5000.
                allRefreshTime = int.Parse(ConfigurationManager.AppSettings["allRefreshTime"]);
                if (allRefreshTime < 3000)
                {
                    allRefreshTime = 3000;
                }
            }
            catch
            {
                allRefreshTime = 3000;
            }

            //设置左侧导航列表轮询时间
            try
            {
                // Same floor of 3000 as allRefreshTime, and the same default when the key is
                // missing or not a number.
                listScrollTime = int.Parse(ConfigurationManager.AppSettings["listScrollTime"]);
                if (listScrollTime < 3000)
                {
                    listScrollTime = 3000;
                }
            }
            catch
            {
                listScrollTime = 3000;
            }

            // The keys match the appSettings names, so the client reads each timing under its
            // configured name.
            Dictionary<string, int> dic = new Dictionary<string, int>();
            dic.Add("tableScrollTime", tableScrollTime);
            dic.Add("sessionScrollTime", sessionScrollTime);
            dic.Add("allRefreshTime", allRefreshTime);
            dic.Add("listScrollTime", listScrollTime);
            return JsonHelper.Instance.Serialize(dic);
        }

        /// <summary>
        /// 云平台配置界面
        /// </summary>
        /// <returns></returns>
        public ActionResult Cloud()
        {
            // Cloud, GreenLink and PowerSystem only render their views and pass no model.
            return View();
        }

        /// <summary>
        /// 绿色联盟配置界面
        /// </summary>
        /// <returns></returns>
        public ActionResult GreenLink()
        {
            return View();
        }

        /// <summary>
        /// 节电器界面
        /// </summary>
        /// <returns></returns>
        public ActionResult PowerSystem()
        {
            return View();
        }
    }
}
