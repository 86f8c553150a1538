/*
 * Serves the admin pages for customer accounts (Accessuser records) and for the alert tasks and
 * monitor rules tied to them. Most actions answer with JSON of the form status y or n plus a
 * message. GET actions render views. POST actions check form input, map form models to entities
 * with AutoMapper, hand them to the injected services, and log customer adds, edits and deletes
 * through AddAdminLog. A task's schedule is stored as one plan string in TaskInfo.TaskMes, built
 * from TaskPlanInfo; GetShowMessage, GetShowMessageDetail and GetTaskInfo read it back as
 * '|'-separated key=value pairs. Assignment screens pass selected ids as comma-joined strings,
 * which the list actions use to mark items as checked.
 */
using AutoMapper;
using Infrastructure;
using Manage.Core.Common;
using Manage.Core.Common.Enums;
using Manage.Model.Models;
using Manage.Model.View;
using Manage.Service;
using TaskCenter;
using Manage.Web.ViewModels;
using Newtonsoft.Json;
using OpenAuth.App;
using OpenAuth.App.Request;
using OpenAuth.App.Response;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text.RegularExpressions;
using FromUri = System.Web.Http.FromUriAttribute;
using System.Web.Mvc;

namespace Manage.Web.Controllers
{
    public class CustomerController : BaseController
    {
        /// <summary>
        /// Services set once by the constructor: customers, tasks, customer-task links, monitor
        /// rules, customer-rule links and the admin log.
        /// </summary>
        private readonly IAccessuserService accessuserService;

        private readonly ITaskInfoService taskInfoService;

        private readonly IAccessuserTaskService accessuserTaskService;

        private readonly IMonitorRuleService monitorRuleService;

        private readonly IAccessuserRuleService accessuserRuleService;

        private readonly IManagerLogService managerLogService;
        public RevelanceManagerApp RevelanceManagerApp { get; set; }
        /// <summary>
        /// Edit (GET) puts this value into the form's password field, and Edit (POST) treats
        /// getting exactly this value back as "password not changed", so it must stay the same in
        /// both places.
        /// </summary>
        private string defaultpassword = "******";
        /// <summary>
        /// managerLogService goes both to the base constructor and to this class's own field.
        /// </summary>
        public CustomerController(IAccessuserService accessuserService, IManagerLogService managerLogService,
            ITaskInfoService taskInfoService, IAccessuserTaskService accessuserTaskService,
        IMonitorRuleService monitorRuleService, IAccessuserRuleService accessuserRuleService)
            : base(managerLogService)
        {
            this.accessuserService = accessuserService;
            this.taskInfoService = taskInfoService;
            this.accessuserTaskService = accessuserTaskService;
            this.monitorRuleService = monitorRuleService;
            this.accessuserRuleService = accessuserRuleService;
            this.managerLogService = managerLogService;
        }

        public ActionResult Index(int page = 1, int pageSize = 0, string keyword = "")
        {
            return View();
        }

        [HttpPost]
        public ActionResult SelectList(int pageIndex = 1, int pageSize = 0, string keyword = "", string orderUnitName = "", string orderAddress = "", string orderVersion = "", string orderCustomName = "", string orderTechnicalPerson = "")
        {
            // A page size of zero or less falls back to the configured default, and a page index
            // below 1 becomes 1. For example, pageIndex=0 and pageSize=0 give page 1 at
            // Utils.GetPageSize() rows.
            int defaultpagesize = Utils.GetPageSize();
            pageIndex = pageIndex < 1 ? 1 : pageIndex;
            pageSize = pageSize < 1 ? defaultpagesize : pageSize;
            int totalCount;
            IEnumerable<Accessuser> accessList = null;
            // The account named "system" (compared case-insensitively) pages over every customer.
            // Any other user goes through the row-control query, which also receives
            // ViewBag.UserId, Role and Org.
            if (user.User.Account.ToLower() == "system")
            {
                accessList = accessuserService.GetListByPaging(pageIndex, pageSize, keyword, out totalCount, orderUnitName, orderAddress, orderVersion, orderCustomName, orderTechnicalPerson);
            }
            else
            {
                accessList = accessuserService.GetListByPagingForRowControl(pageIndex, pageSize, keyword, out totalCount, ViewBag.UserId, ViewBag.Role, ViewBag.Org, orderUnitName, orderAddress, orderVersion, orderCustomName, orderTechnicalPerson);
            }
            var results = Mapper.Map<List<AccessuserViewModel>>(accessList);
            // The elements of the module coded "Accessuser" are returned with the rows. If the
            // user lacks that module, an empty element list and an empty account are sent.
            var moduleview = user.Modules.FirstOrDefault(u => u.Code == "Accessuser");

            List<ModuleElement> modulelst = new List<ModuleElement>();
            string account = "";
            if (moduleview != null)
            {
                modulelst = moduleview.Elements;
                account = user.User.Account;
            }

            // An empty page answers with status n even though totalCount has been filled in.
            if (!results.Any())
            {
                return Json(new { status = "n", message = "没有记录" });
            }
            return Json(new { status = "y", message = "成功", results, modulelst, account, totalCount });
        }

        public ActionResult Add()
        {
            // Adding shares the Edit view, starting from an empty form model.
            var model = new AccessuserFormModel();
            return View("Edit", model);
        }

        public ActionResult SettingM()
        {
            return View();
        }

        public ActionResult Share()
        {
            return View();
        }
        public ActionResult AddUser()
        {
            return View();
        }
        [HttpPost]
        public JsonResult Add(AccessuserFormModel model)
        {
            // Login name and password are both required. They are checked before mapping, so no
            // entity is built for bad input.
            if (string.IsNullOrEmpty(model.LoginUser) || string.IsNullOrEmpty(model.LoginPass))
            {
                return Json(new { status = "n", message = "提交信息有误" });
            }
            var accessuser = Mapper.Map<AccessuserFormModel, Accessuser>(model);


            // Duplicate login names are refused before anything is written.
            if (accessuserService.ExistUsername(model.LoginUser))
            {
                return Json(new { status = "n", message = "用户名已存在" });
            }
            // A fresh id is set after mapping, so any AccessUserID posted with the form is
            // replaced.
            accessuser.AccessUserID = Guid.NewGuid();
            accessuserService.Add(accessuser);
            AddAdminLog(ActionEnum.Add.ToString(), "添加客户" + model.LoginUser);

            return Json(new { status = "y", message = "成功" });
        }
        [HttpPost]
        public JsonResult AddUser(AccessuserFormModel model)
        {
            // Same steps as Add (POST): required fields, duplicate-name check, new Guid, save,
            // then an admin log entry naming the login.
            if (string.IsNullOrEmpty(model.LoginUser) || string.IsNullOrEmpty(model.LoginPass))
            {
                return Json(new { status = "n", message = "提交信息有误" });
            }
            var accessuser = Mapper.Map<AccessuserFormModel, Accessuser>(model);


            if (accessuserService.ExistUsername(model.LoginUser))
            {
                return Json(new { status = "n", message = "用户名已存在" });
            }
            accessuser.AccessUserID = Guid.NewGuid();
            accessuserService.Add(accessuser);
            AddAdminLog(ActionEnum.Add.ToString(), "添加客户" + model.LoginUser);

            return Json(new { status = "y", message = "成功" });
        }
        public ActionResult Edit(Guid? id)
        {

            // A missing id or an unknown customer sends the user back to the list instead of
            // showing an empty form.
            if (!id.HasValue)
            {
                return RedirectToAction("Index");
            }
            var accessuser = accessuserService.Get(id.Value);

            if (accessuser == null)
            {
                return RedirectToAction("Index");
            }
            var model = Mapper.Map<Accessuser, AccessuserFormModel>(accessuser);
            // Action is set to "Edit" so the shared view posts back as an edit and not as an add.
            model.Action = "Edit";
            model.LoginPass = defaultpassword;
            return View(model);
        }

        /// <summary>
        /// 客户加载
        /// </summary>
        /// <param name="request">请求参数</param>
        /// <returns></returns>
        public string Load([FromUri]QueryUserListReq request)
        {
            var response = new TableData();
            var data = accessuserService.GetListByLoad(request.key);
            // The page is cut from the full result in memory. For example, page=3 and limit=10
            // skip 20 rows and take 10, while count stays the full total so the table can draw its
            // pager.
            response.data = data.Skip((request.page - 1) * request.limit).Take(request.limit).ToList();
            response.count = data.Count();
            return JsonHelper.Instance.Serialize(response);
        }

        /// <summary>
        /// 更新客户端信息描述
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult Edit(AccessuserFormModel model)
        {
            // Requires the session key "__manager_info"; without it the update is refused before
            // any lookup.
            if (Session["__manager_info"] == null)
            {
                return Json(new { status = "n", message = "请先登录" });
            }
            if (string.IsNullOrEmpty(model.LoginUser) ||
                string.IsNullOrEmpty(model.LoginPass))
            {
                return Json(new { status = "n", message = "提交信息有误" });
            }
            var existmodel = accessuserService.Get(model.AccessUserID);
            if (existmodel == null)
            {
                return Json(new { status = "n", message = "用户不存在或已被删除" });
            }
            // The loaded record is detached before a separately mapped object with the same id is
            // passed to Update. The stored password is still read from existmodel on the next
            // lines.
            accessuserService.Detach(existmodel);

            var accessuser = Mapper.Map<Accessuser>(model);
            //如果密码没有修改则仍采用原密码
            accessuser.LoginPass = model.LoginPass == defaultpassword ? existmodel.LoginPass : model.LoginPass;
            accessuserService.Update(accessuser);
            AddAdminLog(ActionEnum.Update.ToString(), "修改客户" + model.LoginUser);
            return Json(new { status = "y", message = "成功" });
        }

        /// <summary>
        /// 删除客户端信息
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Delete(string ids = "")
        {
            try
            {
                // An empty ids string splits into one empty id, which still goes to the service.
                string[] idArr = ids.Split(',');
                //记录操作日志
                var unitNames = accessuserService.SelectUnitNameList(idArr);
                accessuserService.Delete(idArr);
                var strUnitName = string.Join(",", unitNames);
                if (unitNames.Count > 0)
                {
                    AddAdminLog(ActionEnum.Delete.ToString(), "删除客户：" + strUnitName);
                }

                return Json(new { status = "y", message = "成功" });
            }
            catch (Exception)
            {
                // Any exception from the lookup, the delete or the logging ends here with the same
                // message, which asks the user to remove related data first.
                return Json(new { status = "n", message = "删除失败，请先删除所有关联的数据" });
            }
        }
        /// <summary>
        /// 删除客户端关联信息
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult DeleteRelation(string id)
        {
            Guid aid;
            // The result of TryParse is not checked; aid is passed on as it was left.
            Guid.TryParse(id, out aid);
            bool success = accessuserService.DeleteRelationRecord(aid);
            return Json(success ? new { status = "y", message = "成功" } : new { status = "n", message = "失败" });
        }
        /// <summary>
        /// 删除客户端关联信息
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult BatchDeleteRelation(string ids)
        {
            // The comma-joined ids go unsplit to an overload of DeleteRelationRecord that takes
            // the whole string.
            bool success = accessuserService.DeleteRelationRecord(ids);
            return Json(success ? new { status = "y", message = "成功" } : new { status = "n", message = "失败" });
        }
        #region 设置任务
        /// <summary>
        ///设置任务
        /// </summary>
        /// <returns></returns>
        public ActionResult Setting()
        {
            return View();
        }
        /// <summary>
        /// 设置报警任务
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Setting(AlertSettingModel model)
        {
            DateTime starttime;
            // Refuses the request if the description is empty, TaskType is 0, BeginDate plus a
            // space plus BeginTime does not parse as a date, the sender address is empty, or the
            // sender password is empty on a new task. On update an empty password is allowed.
            if (string.IsNullOrEmpty(model.TaskDes) ||
                model.TaskType == 0 ||
                !DateTime.TryParse(model.BeginDate + " " + model.BeginTime, out starttime) ||
                string.IsNullOrEmpty(model.SendEmail) ||
                (string.IsNullOrEmpty(model.SendEmailPwd) && model.Action != "update")
                )
            {
                return Json(new { status = "n", message = "参数有误" });
            }

            string taskaction = Request.Form["taskAction"];
            if (string.IsNullOrEmpty(Request.Form["taskAction"]))
            {
                return Json(new { status = "n", message = "未选择任务执行操作" });
            }
            // Checked actions arrive comma-joined and are stored ';'-joined. For example, "a,b"
            // becomes "a;b" in both the plan and TaskInfo.TaskType.
            taskaction = taskaction.Replace(',', ';');


            if (model.ExecuteType == 2)
            {
                // Keeps only hh:mm pieces with hours 00-23. A one-digit hour matches only after a
                // space or comma, and the match then includes that character. For example,
                // "08:30,14:00" yields "08:30;14:00", while "8:30" alone yields nothing and gets
                // the format error.
                Regex regex = new Regex("([ ,0,1][0-9]|2[0-3]):[0-5][0-9];?");
                MatchCollection matchs = regex.Matches(model.ExecuteTime);
                string times = "";
                foreach (Match match in matchs)
                {
                    // A ';' is put between matches unless the previous match already ended with
                    // one, and the trailing ';' is trimmed afterwards.
                    times += ("" != times && !times.EndsWith(";") ? ";" : "") + match.Value;
                }
                if (string.IsNullOrEmpty(times))
                {
                    return Json(new { status = "n", message = "时间格式不正确，格式应为：##:##;##:##　或　未设置执行时间" });
                }
                model.ExecuteTime = times.TrimEnd(';');
            }

            var taskPlanInfo = new TaskPlanInfo();
            // TaskType 1 maps to Sequential. Any other non-zero value maps to PeriodCycle.
            taskPlanInfo.TaskType = model.TaskType == 1 ? TaskTYPE.Sequential : TaskTYPE.PeriodCycle;
            taskPlanInfo.TaskTypeInterval = 1;
            taskPlanInfo.Name = "";
            taskPlanInfo.Actions = taskaction;

            taskPlanInfo.StartTime = starttime;

            // The trigger type comes from the separate alertType form field ("1" means Minute,
            // anything else Definied), not from ExecuteType.
            taskPlanInfo.TigerType = Request.Form["alertType"] == "1" ? TigerTYPE.Minute : TigerTYPE.Definied;
            if (model.ExecuteType == 2)
            {
                taskPlanInfo.DefinedTigerTime = model.ExecuteTime;
            }
            if (model.ExecuteType == 1)
            {
                double timeout;
                // A Timeout that does not parse leaves 0 minutes.
                double.TryParse(model.Timeout, out timeout);
                taskPlanInfo.TigerIntervalMinute = timeout;
            }

            List<DayOfWeek> dayOfWeeks = new List<DayOfWeek>();

            // Weekdays are read only for TaskType 2. Each posted value becomes a DayOfWeek, where
            // 0 is Sunday and 1 is Monday, and unparsable entries become Sunday through the
            // StrToInt default. For example, "1,3,5" gives Monday, Wednesday and Friday.
            if (model.TaskType == 2)
            {
                string weeks = Request.Form["weekday"];
                if (weeks != null)
                {
                    string[] weekArr = weeks.Split(',');
                    dayOfWeeks.AddRange(weekArr.Select(day => Utils.StrToInt(day, 0)).Select(m => ((DayOfWeek)m)));
                    taskPlanInfo.DayOfWeeks = dayOfWeeks;
                }
            }
            // The serialized plan is saved as TaskMes and is the text that GetShowMessage,
            // GetShowMessageDetail and GetTaskInfo parse back.
            var taskPlan = taskPlanInfo.ToString();
            var task = new TaskInfo
            {
                Email_From = model.SendEmail,
                Email_Pwd = model.SendEmailPwd,
                Email_Tos = Request.Form["emails"],
                TaskType = taskaction,
                TaskMes = taskPlan,
                Actived = true,
                ActiveDate = System.DateTime.Now,
                TaskDes = model.TaskDes
            };
            // On update the listed fields are copied onto the stored record, and its Actived flag
            // is left as it was. The new task object is saved only on the add path.
            if (model.Action == "update")
            {
                var existmodel = taskInfoService.Get(model.TaskId);
                if (existmodel == null)
                {
                    return Json(new { status = "n", message = "任务不存在或已被删除" });
                }
                existmodel.Email_From = model.SendEmail;
                // An empty password keeps the stored one, which GetTaskInfo does not hand out.
                existmodel.Email_Pwd = string.IsNullOrEmpty(model.SendEmailPwd) ? existmodel.Email_Pwd : model.SendEmailPwd;
                existmodel.Email_Tos = Request.Form["emails"];
                existmodel.TaskType = taskaction;
                existmodel.TaskMes = taskPlan;
                existmodel.ActiveDate = System.DateTime.Now;
                existmodel.TaskDes = model.TaskDes;
                taskInfoService.Update(existmodel);
            }
            else
            {
                taskInfoService.Add(task);
            }
            // The response carries a readable summary of the saved plan.
            var show = GetShowMessage(taskPlan);




            return Json(new { status = "y", message = "成功", taskplan = show });
        }
        /// <summary>
        /// 查询任务列表（勾选）
        /// </summary>
        /// <param name="tasks">已被选择unitid数组,以逗号连接</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult SelectTaskList(string tasks = "")
        {
            // tasks holds the ids already selected, comma-joined. A task is marked checked when
            // its TaskID as a string matches one of them, so an empty string checks nothing.
            string[] taskArr = tasks.Split(',');
            var vmTasks = taskInfoService.GetList().Select(
                m => new
                {
                    Id = m.TaskID,
                    TaskPlan = GetShowMessage(m.TaskMes),
                    Checked = taskArr.Contains(m.TaskID.ToString()),
                    TaskDesc = m.TaskDes
                }).ToList();

            return Json(new { status = "y", tasklist = vmTasks });
        }
        /// <summary>
        /// 查询任务列表详情
        /// </summary>
        /// <param name="tasks">已被选择unitid数组,以逗号连接</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult SelectTaskListDetail(string tasks = "")
        {
            // Each task's plan string is parsed once per column by GetShowMessageDetail, so every
            // column holds only that key's value.
            string[] taskArr = tasks.Split(',');
            var vmTasks = taskInfoService.GetList().Select(
                m => new
                {
                    Id = m.TaskID,
                    TaskDesc = m.TaskDes,
                    Actions = GetShowMessageDetail(m.TaskMes, "actions"),
                    TaskType = GetShowMessageDetail(m.TaskMes, "tasktype"),
                    StartTime = GetShowMessageDetail(m.TaskMes, "starttime"),
                    DayOfWeeks = GetShowMessageDetail(m.TaskMes, "dayofweeks"),
                    Minute = GetShowMessageDetail(m.TaskMes, "tigerintervalminute"),
                    TigerTime = GetShowMessageDetail(m.TaskMes, "definedtigertime"),
                    TigerType = GetShowMessageDetail(m.TaskMes, "tigertype"),

                    Checked = taskArr.Contains(m.TaskID.ToString())
                }).ToList();
            // Only elements of the "ruleset" module with Attr "0" are returned. elements is null
            // when the user lacks that module.
            var moduleview = user.Modules.FirstOrDefault(u => u.Code == "ruleset");

            return Json(new
            {
                status = "y",
                tasklist = vmTasks,
                elements = moduleview == null ? null : moduleview.Elements.Where(u => u.Attr == "0"),
                account = user==null ? "" : user.User.Account
            });
        }
        /// <summary>
        /// 删除任务
        /// </summary>
        /// <param name="ids">已选择id，以逗号连接</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult DeleteTasks(string ids = "")
        {
            string[] idArr = ids.Split(',');
            // Deletes without error handling or logging, and always reports success once the
            // service returns.
            taskInfoService.Delete(idArr);
            return Json(new { status = "y", message = "成功" });
        }

        /// <summary>
        /// 任务分配
        /// </summary>
        /// <returns></returns>
        public ActionResult AssignTask()
        {
            return View();
        }

        /// <summary>
        /// 任务分配
        /// </summary>
        /// <param name="ids">选择客户端</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult AssignTask(string ids)
        {
            // At least one task must be posted in the "tasks" field. Every selected customer id
            // and every task id are handed to AddList together.
            if (string.IsNullOrEmpty(Request.Form["tasks"]))
            {
                return Json(new { status = "n", message = "请选择需要分配的任务" });
            }
            string[] taskids = Request.Form["tasks"].Split(',');
            string[] aids = ids.Split(',');
            accessuserTaskService.AddList(aids, taskids);
            return Json(new { status = "y", message = "成功" });
        }

        public ActionResult EditAssignTask(string id)
        {
            Guid aid;
            // An unparsable id renders the view with no model.
            if (!Guid.TryParse(id, out aid))
            {
                return View();
            }
            var modelTasks = accessuserTaskService.SelectTaskIdList(aid);
            var model = Mapper.Map<AccessuserTaskFormModel>(new AccessuserTask { AccessUserID = aid });
            // Current task ids are joined with commas into TaskIds, the same format SelectTaskList
            // expects in its tasks parameter for pre-checking.
            model.TaskIds = string.Join(",", modelTasks);
            return View(model);
        }

        [HttpPost]
        public JsonResult EditAssignTask(AccessuserTaskFormModel model)
        {
            var accesstask = Mapper.Map<AccessuserTask>(model);

            // checkeds is null, not an empty array, when the form carries no "tasks" field. Update
            // receives it as is.
            string[] checkeds = Request.Form["tasks"] == null ? null : Request.Form["tasks"].Split(',');
            accessuserTaskService.Update(accesstask, checkeds);
            return Json(new { status = "y", message = "成功" });
        }


        /// <summary>
        /// 将字符串任务转换为友好对象
        /// </summary>
        /// <param name="sTaskPlanInfo"></param>
        /// <returns></returns>
        private string GetShowMessage(string sTaskPlanInfo)
        {
            // Splits the plan into '|'-separated key=value pairs and skips any piece that does not
            // split into exactly two parts. Keys are matched case-insensitively, and recognised
            // ones add comma-separated labelled phrases. For example,
            // "tasktype=1|tigerintervalminute=30" gives the task-type label with (TaskTYPE)1, then
            // "每隔:30分钟执行".
            var arr = sTaskPlanInfo.Split("|".ToArray());

            string show = "";
            foreach (var str in arr)
            {
                var item = str.Split("=".ToArray());
                int intValue = -1;
                DateTime startime = DateTime.MinValue;

                if (item.Length != 2)
                {
                    continue;
                }
                switch (item[0].ToLower())
                {
                    case "actions":
                        show += (show != "" ? "," : "") + string.Format("任务执行:{0}", item[1]);
                        break;
                    case "tasktype":

                        intValue = -1;
                        // A value that fails to parse leaves 0, which is still shown as
                        // (TaskTYPE)0. Only negative numbers are skipped.
                        int.TryParse(item[1], out intValue);
                        if (intValue <= -1)
                        {
                            break;
                        }
                        show += (show != "" ? "," : "") + string.Format("任务类型:{0}", (TaskTYPE)intValue);
                        break;

                    // tasktypeinterval is parsed but adds nothing to the text. definedtigertime is
                    // not matched here at all, so custom times never show in this summary.
                    case "tasktypeinterval":
                        intValue = -1;
                        int.TryParse(item[1], out intValue);
                        break;
                    case "starttime":
                        startime = DateTime.MinValue;
                        // A failed parse leaves DateTime.MinValue, which the next check uses to
                        // skip the entry.
                        DateTime.TryParse(item[1], out startime);
                        if (DateTime.MinValue == startime)
                        {
                            break;
                        }
                        show += (show != "" ? "," : "") + string.Format("任务生效:{0}", startime);
                        break;
                    case "tigertype":

                        intValue = -1;
                        int.TryParse(item[1], out intValue);
                        if (intValue <= -1)
                        {
                            break;
                        }
                        show += (show != "" ? "," : "") + string.Format("报警方式:{0}", (TigerTYPE)intValue);
                        break;
                    case "tigerintervalminute":

                        intValue = -1;
                        // Values that int.TryParse rejects, such as "1.5", leave 0, and zero or
                        // negative minutes add nothing.
                        int.TryParse(item[1], out intValue);
                        if (intValue <= 0)
                        {
                            break;
                        }
                        show += (show != "" ? "," : "") + string.Format("每隔:{0}分钟执行", intValue);
                        break;
                    case "dayofweeks":
                        // A blank weekday list adds nothing.
                        if ("" != item[1].Trim())
                        {
                            show += (show != "" ? "," : "") + string.Format("每周:{0}执行", item[1]);
                        }
                        break;
                    default: break;
                }
            }

            return show;
        }

        private string GetShowMessageDetail(string sTaskPlanInfo, string field)
        {
            // Returns the text for a single key. Pairs whose key differs from field are skipped
            // before the length check, and field must be given in lower case to match. The prefix
            // expression is always empty, so each matching pair overwrites show and the last one
            // wins.
            var arr = sTaskPlanInfo.Split("|".ToArray());

            string show = "";
            foreach (var str in arr)
            {
                var item = str.Split("=".ToArray());
                if (item[0].ToLower() != field)
                {
                    continue;
                }
                int intValue = -1;
                DateTime startime = DateTime.MinValue;

                if (item.Length != 2)
                {
                    continue;
                }
                switch (field)
                {
                    case "actions":
                        show = ("" != show ? "" : "") + string.Format("{0}", item[1]);
                        break;
                    case "tasktype":

                        intValue = -1;
                        int.TryParse(item[1], out intValue);
                        if (intValue <= -1)
                        {
                            break;
                        }
                        show = ("" != show ? "" : "") + string.Format("{0}", (TaskTYPE)intValue);
                        break;

                    case "tasktypeinterval":
                        intValue = -1;
                        int.TryParse(item[1], out intValue);
                        break;
                    case "starttime":
                        startime = DateTime.MinValue;
                        DateTime.TryParse(item[1], out startime);
                        if (DateTime.MinValue == startime)
                        {
                            break;
                        }
                        // The start time is shown as yyyy-MM-dd HH:mm:ss, unlike the
                        // culture-formatted date in GetShowMessage.
                        show = ("" != show ? "" : "") + string.Format("{0}", startime.ToString("yyyy-MM-dd HH:mm:ss"));
                        break;
                    case "tigertype":

                        intValue = -1;
                        int.TryParse(item[1], out intValue);
                        if (intValue <= -1)
                        {
                            break;
                        }
                        show = ("" != show ? "" : "") + string.Format("{0}", (TigerTYPE)intValue);
                        break;
                    case "tigerintervalminute":

                        intValue = -1;
                        int.TryParse(item[1], out intValue);
                        if (intValue <= 0)
                        {
                            break;
                        }
                        show = ("" != show ? "" : "") + string.Format("每隔{0}分钟执行", intValue);
                        break;
                    case "definedtigertime":
                        // Unlike GetShowMessage, this method does report custom execution times,
                        // under the "执行时间" label.
                        show = ("" != show ? "" : "") + string.Format("执行时间:{0}", item[1]);
                        break;
                    case "dayofweeks":
                        if ("" != item[1].Trim())
                        {
                            show = ("" != show ? "" : "") + string.Format("每周{0}执行", item[1]);
                        }
                        break;
                    default: break;
                }
            }

            return show;
        }

        #endregion

        #region 更新客户端软件
        public ActionResult UpdateVersion()
        {
            return View();
        }

        [HttpPost]
        public JsonResult UpdateVersion(string ids, string activedDate)
        {
            // Both the customer ids and the activation date are required. The date goes to the
            // service as the raw posted string.
            if (string.IsNullOrEmpty(ids) || string.IsNullOrEmpty(activedDate))
            {
                return Json(new { status = "n", message = "参数有误" });
            }
            string[] arr = ids.Split(',');
            if (!accessuserService.UpdateVersion(arr, activedDate))
            {
                return Json(new { status = "n", message = "失败" });
            }
            return Json(new { status = "y", message = "成功" });
        }
        /// <summary>
        /// 查询任务详情
        /// </summary>
        /// <param name="id">任务id</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult GetTaskInfo(int id = 0)
        {
            var task = taskInfoService.Get(id);
            if (task == null)
            {
                return Json(new { status = "n", message = "任务不存在或已被删除" });
            }

            // Rebuilds the Setting form fields from the stored plan. Each recognised key
            // overwrites its variable, and missing keys keep their defaults (0, MinValue or
            // empty).
            var taskArray = task.TaskMes.Split("|".ToArray());
            int taskType = 0;
            int tigerType = 0;
            DateTime startTime = DateTime.MinValue;
            int min = 0;
            string weekdays = "";
            string executeTime = "";
            foreach (var str in taskArray)
            {
                var item = str.Split("=".ToArray());
                if (item.Length != 2)
                {
                    continue;
                }
                switch (item[0].ToLower())
                {
                    case "tasktype":
                        int.TryParse(item[1], out taskType);
                        break;
                    case "starttime":
                        DateTime.TryParse(item[1], out startTime);
                        break;
                    case "tigertype":
                        int.TryParse(item[1], out tigerType);
                        break;
                    case "tigerintervalminute":
                        int.TryParse(item[1], out min);
                        break;
                    case "dayofweeks":
                        weekdays = item[1];
                        break;
                    case "definedtigertime":
                        executeTime = item[1];
                        break;
                }
            }
            // A non-empty definedtigertime means execution type 2 (fixed times), otherwise type 1
            // (interval). This matches which field Setting writes for each type.
            var executetype = string.IsNullOrEmpty(executeTime) ? 1 : 2;
            // The start is split back into a date and an HH:mm time, the two parts that Setting
            // joins with a space before parsing.
            var startdate = startTime.ToString("yyyy-MM-dd");
            var starttime = startTime.ToString("HH:mm");
            // alerttype is filled from TaskInfo.TaskType, which Setting uses to store the
            // ';'-joined action list.
            var task_ = new
            {
                taskid = task.TaskID,
                tasktype = taskType,
                executetype = executetype,
                alerttype = task.TaskType,
                startdate = startdate,
                starttime,
                tigertype = tigerType,
                mintues = min,
                perweekday = weekdays,
                fixedexecutetime = executeTime,
                emailfrom = task.Email_From,
                pwd = "",
                emails = task.Email_Tos,
                taskdes = task.TaskDes
            };
            return Json(new { status = "y", message = "成功", task = task_ });
        }
        #endregion

        #region 设置规则

        public ActionResult WarningRule()
        {
            return View();
        }
        [HttpPost]
        public JsonResult WarningRule(MonitorRuleFormModel model)
        {
            var rule = Mapper.Map<MonitorRule>(model);
            // VMEmailBad is forced to true on every save, whatever the form posted.
            rule.VMEmailBad = true;
            // Updates use the id carried by the form. New rules get a fresh Guid string as their
            // id.
            if (model.Action == "update")
            {
                monitorRuleService.Update(rule);
            }
            else
            {
                rule.Id = System.Guid.NewGuid().ToString();
                monitorRuleService.Add(rule);
            }
            return Json(new { status = "y" });
        }

        /// <summary>
        /// 查询规则列表（勾选）
        /// </summary>
        /// <param name="rules">已被选择规则数组,以逗号连接</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult SelectRuleList(string rules = "")
        {
            // Same pre-check scheme as SelectTaskList: a rule is checked when its Id appears in
            // the comma-joined rules string.
            string[] arr = rules.Split(',');
            var vmRules = monitorRuleService.GetList().Select(
                m => new
                {
                    Id = m.Id,
                    Name = m.Name,
                    Checked = arr.Contains(m.Id.ToString())
                }).ToList();

            return Json(new { status = "y", rulelist = vmRules });
        }

        /// <summary>
        /// 查询规则详情
        /// </summary>
        /// <param name="id">规则id</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult GetRuleInfo(string id)
        {
            var rule = monitorRuleService.Get(id);
            if (rule == null)
            {
                return Json(new { status = "n", message = "规则不存在或已被删除" });
            }
            // The stored rule entity is returned as it is.
            return Json(new { status = "y", message = "成功", rule = rule });
        }

        /// <summary>
        /// 删除规则
        /// </summary>
        /// <param name="ids">要删除的规则id，多个逗号连接</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult DeleteRules(string ids = "")
        {
            string[] idArr = ids.Split(',');
            // Deletes the listed rules without error handling and always reports success once the
            // service returns.
            monitorRuleService.Delete(idArr);
            return Json(new { status = "y", message = "成功" });
        }

        /// <summary>
        /// 规则分配
        /// </summary>
        /// <param name="id">客户id</param>
        /// <returns></returns>
        public ActionResult AssignRule(string id)
        {
            Guid aid;
            if (!Guid.TryParse(id, out aid))
            {
                return View();
            }
            // The customer's current rule ids are joined into the form model's TaskIds property,
            // which SelectRuleList can take as its rules parameter.
            var modelTasks = accessuserRuleService.SelectRuleIdList(aid);
            var model = Mapper.Map<AccessuserRuleFormModel>(new AccessuserRule { AccessUserID = aid });
            model.TaskIds = string.Join(",", modelTasks);
            return View(model);
        }

        /// <summary>
        /// 规则分配
        /// </summary>
        /// <param name="ids">客户ids</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult SaveAssignRule(string ids)
        {
            // At least one rule must be posted in the "rules" field. Assignments are written
            // through monitorRuleService.AddList, with the customer ids first and the rule ids
            // second.
            if (string.IsNullOrEmpty(Request.Form["rules"]))
            {
                return Json(new { status = "n", message = "请选择需要分配的规则" });
            }
            string[] checkeds = Request.Form["rules"].Split(',');
            string[] aids = ids.Split(',');
            monitorRuleService.AddList(aids, checkeds);
            return Json(new { status = "y", message = "成功" });
        }
        #endregion
    }
}
