/*
 * Drives the Customer pages of the running site through a signed-in session, then checks both the
 * JSON or HTML answers and the rows left in the database. Each test makes its own rows under a
 * fresh random key, posts forms, and reads the store back through a separate context, so tests on
 * a shared database don't see each other's data. Helpers build units (Accessuser rows), save any
 * mix of entities in one SaveChanges, and count the rows of the seven tables tied to a unit. The
 * tests cover listing and paging, add and edit, the tied-row and unit deletes, the server version
 * raise, alert tasks, and task and rule assignment.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Manage.Model.Models;
using Newtonsoft.Json.Linq;
using TaskCenter;
using Xunit;

namespace Manage.Tests
{
    /// <summary>
    /// Unit management (Customer): list, add, edit, delete with the rows tied to a unit, version update.
    /// </summary>
    public class CustomerTests
    {
        /// <summary>
        /// Returns "k" plus the first 8 hex digits of a new GUID, a 9-character prefix. Every name
        /// a test creates starts with it, so keyword searches and StartsWith queries match only
        /// that test's rows.
        /// </summary>
        private static string Key()
        {
            return "k" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>
        /// Builds an unsaved, active unit whose login name equals its unit name, so the name must
        /// also be unique as a login. The optional columns let the listing test give each unit its
        /// own value to sort by.
        /// </summary>
        private static Accessuser Unit(string name, string address = null, int version = 0, string custom = null, string technical = null)
        {
            return new Accessuser { AccessUserID = Guid.NewGuid(), UnitName = name, Address = address, Version = version, CustomName = custom, TechnicalPerson = technical, LoginUser = name, LoginPass = "p", Actived = true };
        }

        /// <summary>
        /// Adds each row to the set of its runtime type and saves the whole batch in one
        /// SaveChanges. Tests later read keys such as TaskID straight from the saved objects.
        /// </summary>
        private static void Save(params object[] rows)
        {
            using (var db = Database.Factory())
            {
                foreach (var row in rows) db.Get().Set(row.GetType()).Add(row);
                db.Get().SaveChanges();
            }
        }

        /// <summary>
        /// Runs one query in a new context and disposes it, so each read sees what the site
        /// committed rather than entities cached by an earlier context.
        /// </summary>
        private static T Read<T>(Func<Manage.Data.ManageDbContext, T> query)
        {
            using (var db = Database.Factory()) return query(db.Get());
        }

        /// <summary>
        /// Takes the UnitName of each entry in "results" in the order the server sent them, so sort
        /// checks can compare whole arrays.
        /// </summary>
        private static string[] Names(JObject answer)
        {
            return answer["results"].Select(r => (string)r["UnitName"]).ToArray();
        }

        /// <summary>
        /// Reads the named properties of one JSON item as strings, in the order asked. A missing
        /// property gives null, which the rule test expects for CpuUse.
        /// </summary>
        private static string[] Fields(JToken item, params string[] names)
        {
            return names.Select(f => (string)item[f]).ToArray();
        }

        [Fact]
        public void UnitsAreListedByKeywordInEachOrderAndPagedAndLoaded()
        {
            var k = Key();
            // Each sortable column is ordered differently across the three units. By address asc:
            // u2(a), u3(b), u1(c). By version desc: u2(3), u1(2), u3(1). By custom name asc:
            // u1(a), u3(b), u2(c). By technical person desc: u3(c), u1(b), u2(a).
            var u1 = Unit(k + "1", "c", 2, "a", "b");
            var u2 = Unit(k + "2", "a", 3, "c", "a");
            var u3 = Unit(k + "3", "b", 1, "b", "c");
            var user = new User { Account = "cu-" + k, Name = "cu", Password = "pw" };
            // Only u2 names this user as its technical person. The last block signs in with this
            // account and expects to see u2 alone.
            u2.TechnicalPersonId = user.Id;
            Save(u1, u2, u3, user);
            using (var site = Site.SignedIn())
            {
                Assert.Contains("action=\"/Customer/SelectList\"", site.Get("Customer/Index"));
                // Posts the keyword with one order field and its direction, e.g.
                // orderVersion=desc, and returns the names in the order received.
                Func<string, string, string[]> order = (field, dir) => Names(JObject.Parse(site.Post("Customer/SelectList", "keyword", k, field, dir)));
                Assert.Equal(new[] { u3.UnitName, u2.UnitName, u1.UnitName }, order("orderUnitName", "desc"));
                Assert.Equal(new[] { u2.UnitName, u3.UnitName, u1.UnitName }, order("orderAddress", "asc"));
                Assert.Equal(new[] { u2.UnitName, u1.UnitName, u3.UnitName }, order("orderVersion", "desc"));
                Assert.Equal(new[] { u1.UnitName, u3.UnitName, u2.UnitName }, order("orderCustomName", "asc"));
                Assert.Equal(new[] { u3.UnitName, u1.UnitName, u2.UnitName }, order("orderTechnicalPerson", "desc"));

                // Page 2 of size 2 holds only the third match, u3, while totalCount still counts
                // all three.
                var page = JObject.Parse(site.Post("Customer/SelectList", "keyword", k, "pageIndex", "2", "pageSize", "2"));
                Assert.Equal(3, (int)page["totalCount"]);
                Assert.Equal(new[] { u3.UnitName }, Names(page));
                // A keyword that matches nothing yields status "n" rather than an empty result
                // list.
                Assert.Equal("n", (string)JObject.Parse(site.Post("Customer/SelectList", "keyword", k + "none"))["status"]);

                // Load takes key/page/limit instead and answers with count and data. Here that is
                // 3 matches and 1 row on page 2 of size 2.
                var load = JObject.Parse(site.Get("Customer/Load?key=" + k + "&page=2&limit=2"));
                Assert.Equal(3, (int)load["count"]);
                Assert.Single(load["data"]);
            }
            using (var site = Site.SignedIn(user.Account, "pw"))
                Assert.Equal(new[] { u2.UnitName }, Names(JObject.Parse(site.Post("Customer/SelectList", "keyword", k))));
        }

        [Fact]
        public void UnitsAreAddedAndEditedKeepingThePasswordBehindThePlaceholder()
        {
            var k = Key();
            using (var site = Site.SignedIn())
            {
                Assert.Contains("action=\"/Customer/Add\"", site.Get("Customer/Add"));
                Assert.Contains("name=\"TechnicalPerson\"", site.Get("Customer/AddUser"));
                Assert.Contains("name=\"Users\"", site.Get("Customer/Share"));
                // Add takes TechnicalPerson as text and AddUser takes ConcurrencyNum; both answer
                // with status "y" on success.
                Assert.Contains("\"y\"", site.Post("Customer/Add", "UnitName", k + "a", "LoginUser", k + "a", "LoginPass", "pa", "TechnicalPerson", "Wang", "Actived", "true"));
                Assert.Contains("\"y\"", site.Post("Customer/AddUser", "UnitName", k + "b", "LoginUser", k + "b", "LoginPass", "pb", "ConcurrencyNum", "5"));
                // Reusing login name k+"a" is refused even with a different unit name.
                Assert.Contains("用户名已存在", site.Post("Customer/Add", "UnitName", "x", "LoginUser", k + "a", "LoginPass", "p"));
                // AddUser refuses an empty LoginPass.
                Assert.Contains("提交信息有误", site.Post("Customer/AddUser", "UnitName", "x", "LoginUser", k + "c", "LoginPass", ""));
                var a = Read(c => c.Set<Accessuser>().Single(u => u.LoginUser == k + "a"));
                Assert.Equal("Wang", a.TechnicalPerson);
                Assert.Equal(5, Read(c => c.Set<Accessuser>().Single(u => u.LoginUser == k + "b")).ConcurrencyNum);

                var form = site.Get("Customer/Edit?id=" + a.AccessUserID);
                // The edit form shows a fixed six-asterisk placeholder instead of the stored
                // password.
                Assert.Contains("value=\"******\"", form);
                Assert.Contains("value=\"" + k + "a\"", form);
                // An unknown id redirects rather than showing an empty form.
                Assert.Equal(HttpStatusCode.Redirect, site.Send(HttpMethod.Get, "Customer/Edit?id=" + Guid.NewGuid()).StatusCode);
                // Posting the placeholder back keeps the stored password "pa"; only the unit name
                // changes.
                Assert.Contains("\"y\"", site.Post("Customer/Edit", "AccessUserID", a.AccessUserID.ToString(), "UnitName", k + "renamed", "LoginUser", k + "a", "LoginPass", "******"));
                var edited = Read(c => c.Set<Accessuser>().Single(u => u.AccessUserID == a.AccessUserID));
                Assert.Equal(k + "renamed", edited.UnitName);
                Assert.Equal("pa", edited.LoginPass);
                // Any value other than the placeholder replaces the stored password.
                site.Post("Customer/Edit", "AccessUserID", a.AccessUserID.ToString(), "UnitName", k, "LoginUser", k + "a", "LoginPass", "new");
                Assert.Equal("new", Read(c => c.Set<Accessuser>().Single(u => u.AccessUserID == a.AccessUserID)).LoginPass);
                Assert.Contains("用户不存在或已被删除", site.Post("Customer/Edit", "AccessUserID", Guid.NewGuid().ToString(), "LoginUser", "x", "LoginPass", "y"));
            }
            // Each successful add and edit writes one ManagerLog remark, and the refused posts
            // write none. Both edit remarks carry the login name k+"a" even though the unit names
            // differ. The stable OrderBy puts add remarks (false) before edit remarks (true).
            var logs = Read(c => c.Set<ManagerLog>().Where(l => l.Remark.Contains(k)).Select(l => l.Remark).ToList());
            Assert.Equal(new[] { "添加客户" + k + "a", "添加客户" + k + "b", "修改客户" + k + "a", "修改客户" + k + "a" }, logs.OrderBy(l => l.StartsWith("修改")).ToArray());
        }

        /// <summary>
        /// Builds one row for the given unit in each of the seven tables that carry an
        /// AccessUserID. Only the key and the columns needed to save are set.
        /// </summary>
        private static object[] Related(Guid unit)
        {
            return new object[]
            {
                new PowerTimeSchemes { AccessUserID = unit, Uid = 1, Name = "p", DisplayName = "p" }, new Catalog { AccessUserID = unit, Uid = 1 },
                new DesktopGroup { AccessUserID = unit, Uid = 1 }, new DetectionStateInfo { AccessUserID = unit, DesktopGroupUid = 1, DetectionDate = DateTime.Now },
                new Machines { AccessUserID = unit, _Uid = 1, _MachineName = "m", _CatalogName = "c", _DNSName = "m", _SID = "s" }, new Model.Models.Service { AccessUserID = unit, Uid = 1 },
                new XenServerState { uuid = Guid.NewGuid(), AccessUserID = unit }
            };
        }

        /// <summary>
        /// Sums the unit's rows across the same seven tables: 7 means every row from Related
        /// survived, and 0 means all were deleted.
        /// </summary>
        private static int CountRelated(Guid unit)
        {
            return Read(c => c.Set<PowerTimeSchemes>().Count(m => m.AccessUserID == unit) + c.Set<Catalog>().Count(m => m.AccessUserID == unit)
                + c.Set<DesktopGroup>().Count(m => m.AccessUserID == unit) + c.Set<DetectionStateInfo>().Count(m => m.AccessUserID == unit)
                + c.Set<Machines>().Count(m => m.AccessUserID == unit) + c.Set<Model.Models.Service>().Count(m => m.AccessUserID == unit)
                + c.Set<XenServerState>().Count(m => m.AccessUserID == unit));
        }

        [Fact]
        public void AUnitAndTheRowsOfTheSevenTablesTiedToItAreDeleted()
        {
            var k = Key();
            var a = Unit(k + "a");
            var b = Unit(k + "b");
            var c = Unit(k + "c");
            // Three units with seven tied rows each go in as one batch of 24 rows.
            Save(new object[] { a, b, c }.Concat(Related(a.AccessUserID)).Concat(Related(b.AccessUserID)).Concat(Related(c.AccessUserID)).ToArray());
            using (var site = Site.SignedIn())
            {
                // DeleteRelation removes a's tied rows but not the unit row; the closing check
                // still sees a removed only by Delete.
                Assert.Contains("\"y\"", site.Post("Customer/DeleteRelation", "id", a.AccessUserID.ToString()));
                Assert.Equal(0, CountRelated(a.AccessUserID));
                // A malformed single id still answers "y" but removes nothing, so b keeps all
                // seven rows.
                Assert.Contains("\"y\"", site.Post("Customer/DeleteRelation", "id", "not-a-guid"));
                Assert.Equal(7, CountRelated(b.AccessUserID));

                // In a batch, one malformed id makes the request fail with a non-OK status, and
                // b's valid id deletes nothing either.
                Assert.NotEqual(HttpStatusCode.OK, site.Send(HttpMethod.Post, "Customer/BatchDeleteRelation", "ids", b.AccessUserID + ",not-a-guid").StatusCode);
                Assert.Equal(7, CountRelated(b.AccessUserID));
                Assert.Contains("\"y\"", site.Post("Customer/BatchDeleteRelation", "ids", b.AccessUserID + "," + c.AccessUserID));
                Assert.Equal(0, CountRelated(b.AccessUserID) + CountRelated(c.AccessUserID));

                // Delete removes the unit rows themselves. An unknown id still answers "y".
                Assert.Contains("\"y\"", site.Post("Customer/Delete", "ids", a.AccessUserID + "," + b.AccessUserID));
                Assert.Contains("\"y\"", site.Post("Customer/Delete", "ids", Guid.NewGuid().ToString()));
            }
            Assert.Equal(new[] { c.UnitName }, Read(x => x.Set<Accessuser>().Where(u => u.UnitName.StartsWith(k)).Select(u => u.UnitName).ToArray()));
            // One log row names both deleted units after the fixed prefix, in either order. Single
            // would fail if the unknown-id Delete had logged too.
            Assert.Contains(Read(x => x.Set<ManagerLog>().Single(l => l.Remark.Contains(k))).Remark, new[] { "删除客户：" + a.UnitName + "," + b.UnitName, "删除客户：" + b.UnitName + "," + a.UnitName });
        }

        [Fact]
        public void UpdateVersionRaisesTheServerVersionOfTheGivenUnits()
        {
            var a = Unit(Key());
            var b = Unit(Key());
            var c = Unit(Key());
            Save(a, b, c);
            using (var site = Site.SignedIn())
            {
                Assert.Contains("name=\"activedDate\"", site.Get("Customer/UpdateVersion"));
                // The "bogus" id among valid ones is skipped. a and b each get one raise, and the
                // date is stored with its time.
                Assert.Contains("\"y\"", site.Post("Customer/UpdateVersion", "ids", a.AccessUserID + "," + b.AccessUserID + ",bogus", "activedDate", "2030-01-02 08:00"));
                // A second raise for a alone brings it to 2 and replaces its date with the
                // date-only value.
                Assert.Contains("\"y\"", site.Post("Customer/UpdateVersion", "ids", a.AccessUserID.ToString(), "activedDate", "2030-01-03"));
                // An unparseable date fails and leaves c at version 0 with no date.
                Assert.Contains("失败", site.Post("Customer/UpdateVersion", "ids", c.AccessUserID.ToString(), "activedDate", "not a date"));
                // Empty ids are refused before any date is used.
                Assert.Contains("参数有误", site.Post("Customer/UpdateVersion", "ids", "", "activedDate", "2030-01-03"));
            }
            // The tuple is built in memory after ToList rather than inside the database query.
            Func<Accessuser, Tuple<int, DateTime?>> version = u => Read(x => x.Set<Accessuser>().Where(m => m.AccessUserID == u.AccessUserID).ToList()
                .Select(m => Tuple.Create(m.VersionSvr, m.VerSvrActivedDate)).Single());
            Assert.Equal(Tuple.Create(2, (DateTime?)new DateTime(2030, 1, 3)), version(a));
            Assert.Equal(Tuple.Create(1, (DateTime?)new DateTime(2030, 1, 2, 8, 0, 0)), version(b));
            Assert.Equal(Tuple.Create(0, (DateTime?)null), version(c));
        }

        /// <summary>
        /// Builds an active task whose TaskType holds the plan's actions and whose TaskMes holds
        /// the plan's text form. The listing test checks the plan the site shows from that text.
        /// </summary>
        private static TaskInfo Task(string des, TaskPlanInfo plan)
        {
            return new TaskInfo { TaskDes = des, TaskType = plan.Actions, TaskMes = plan.ToString(), Actived = true, Email_From = "f@x.cn", Email_Tos = "t@x.cn" };
        }

        [Fact]
        public void AlertSettingsAddAndUpdateATaskKeepingItsPlan()
        {
            var k = Key();
            using (var site = Site.SignedIn())
            {
                Assert.Contains("name=\"taskAction\"", site.Get("Customer/Setting"));
                Assert.Contains("/Customer/DeleteTasks", site.Get("Customer/SettingM"));
                // Flat name/value pairs that later steps overwrite by index: 1 is TaskDes, 15 the
                // taskAction list, 19 the mail password, Length-3 the Action and Length-1 the
                // TaskId.
                var form = new[] { "TaskDes", k + "a", "TaskType", "1", "BeginDate", "2030-01-02", "BeginTime", "08:30", "ExecuteType", "1", "Timeout", "15", "alertType", "1",
                    "taskAction", "mail,sms", "SendEmail", "f@x.cn", "SendEmailPwd", "p", "emails", "t@x.cn", "Action", "add", "TaskId", "0" };
                var answer = JObject.Parse(site.Post("Customer/Setting", form));
                // The taskplan text shows "mail,sms" joined by ";" and TaskType 1 as Sequential.
                // BeginDate and BeginTime become one DateTime formatted by the current culture,
                // and Timeout 15 becomes the minute interval.
                Assert.Equal("任务执行:mail;sms,任务类型:Sequential,任务生效:" + new DateTime(2030, 1, 2, 8, 30, 0) + ",每隔:15分钟执行,报警方式:Minute", (string)answer["taskplan"]);
                // Second add with TaskType 2, weekdays 1 and 3, and ExecuteType 2 with fixed
                // times. The stored plan ends with only the two valid times, so "later" is
                // dropped.
                Assert.Contains("\"y\"", site.Post("Customer/Setting", "TaskDes", k + "b", "TaskType", "2", "weekday", "1,3", "BeginDate", "2030-01-02", "BeginTime", "09:00",
                    "ExecuteType", "2", "ExecuteTime", "08:00;18:30;later", "alertType", "2", "taskAction", "mail", "SendEmail", "f@x.cn", "SendEmailPwd", "p", "Action", "add"));
                var a = Read(c => c.Set<TaskInfo>().Single(t => t.TaskDes == k + "a"));
                Assert.Equal("mail;sms", a.TaskType);
                // The stored plan uses |name=value| pairs. Form TaskType 1 becomes tasktype=4, and
                // ExecuteType 1 becomes TigerType=3 with the interval.
                Assert.Contains("|tasktype=4|", a.TaskMes);
                Assert.Contains("|TigerIntervalMinute=15|TigerType=3|", a.TaskMes);
                var b = Read(c => c.Set<TaskInfo>().Single(t => t.TaskDes == k + "b")).TaskMes;
                // Form TaskType 2 becomes tasktype=5, and ExecuteType 2 becomes TigerType=4, with
                // weekdays and times joined by ";".
                Assert.Contains("|tasktype=5|", b);
                Assert.Contains("|DayOfWeeks=1;3|", b);
                Assert.EndsWith("|TigerType=4|DefinedTigerTime=08:00;18:30", b);

                // Turns the first form into an update of task a with a new name and an empty
                // password. The saved password "p" stays, and GetTaskInfo answers an empty pwd
                // instead of it.
                form[1] = k + "c";
                form[form.Length - 3] = "update";
                form[form.Length - 1] = a.TaskID.ToString();
                form[19] = "";
                Assert.Contains("\"y\"", site.Post("Customer/Setting", form));
                var c2 = Read(c => c.Set<TaskInfo>().Single(t => t.TaskID == a.TaskID));
                Assert.Equal(k + "c", c2.TaskDes);
                Assert.Equal("p", c2.Email_Pwd);
                Assert.Equal("", (string)JObject.Parse(site.Post("Customer/GetTaskInfo", "id", a.TaskID.ToString()))["task"]["pwd"]);
                // Update with TaskId 0 finds no task.
                form[form.Length - 1] = "0";
                Assert.Contains("任务不存在或已被删除", site.Post("Customer/Setting", form));
                // With TaskId still 0, an empty taskAction gives its own message rather than the
                // not-found one, so actions are checked before the task lookup.
                form[15] = "";
                Assert.Contains("未选择任务执行操作", site.Post("Customer/Setting", form));
                // An empty TaskDes wins over both, so it is checked first.
                form[1] = "";
                Assert.Contains("参数有误", site.Post("Customer/Setting", form));
                // A time list with no valid time is refused, unlike the partly valid list above.
                Assert.Contains("时间格式不正确", site.Post("Customer/Setting", "TaskDes", k, "TaskType", "1", "BeginDate", "2030-01-02", "BeginTime", "09:00",
                    "ExecuteType", "2", "ExecuteTime", "late", "taskAction", "mail", "SendEmail", "f", "SendEmailPwd", "p"));
            }
        }

        [Fact]
        public void TasksAreListedWithTheirPlanShownAndDeletedWithTheirAssignments()
        {
            var k = Key();
            // Two plans: one every 15 minutes, and one on Monday and Wednesday at a fixed time.
            var every = Task(k + "1", new TaskPlanInfo { Actions = "mail", TaskType = TaskTYPE.Sequential, StartTime = new DateTime(2030, 1, 2, 8, 0, 0), TigerIntervalMinute = 15, TigerType = TigerTYPE.Minute });
            var weekly = Task(k + "2", new TaskPlanInfo { Actions = "sms", TaskType = TaskTYPE.PeriodCycle, StartTime = new DateTime(2030, 1, 3, 9, 0, 0),
                DayOfWeeks = new[] { DayOfWeek.Monday, DayOfWeek.Wednesday }.ToList(), TigerType = TigerTYPE.Definied, DefinedTigerTime = "08:00" });
            Save(every, weekly);
            var unit = Guid.NewGuid();
            // Both tasks are tied to a unit id that has no Accessuser row. TaskId on the tie row
            // is int while TaskID is long, hence the casts.
            Save(new AccessuserTask { AccessUserID = unit, TaskId = (int)every.TaskID }, new AccessuserTask { AccessUserID = unit, TaskId = (int)weekly.TaskID });
            using (var site = Site.SignedIn())
            {
                // Only ids passed in "tasks" come back Checked, here the weekly one.
                var list = JObject.Parse(site.Post("Customer/SelectTaskList", "tasks", weekly.TaskID.ToString()))["tasklist"];
                var first = list.Single(t => (long)t["Id"] == every.TaskID);
                Assert.Equal("任务执行:mail,任务类型:Sequential,任务生效:" + new DateTime(2030, 1, 2, 8, 0, 0) + ",每隔:15分钟执行,报警方式:Minute", (string)first["TaskPlan"]);
                Assert.False((bool)first["Checked"]);
                Assert.True((bool)list.Single(t => (long)t["Id"] == weekly.TaskID)["Checked"]);

                // Detail formats each field as text: DayOfWeeks as enum numbers joined by ";"
                // (Monday 1, Wednesday 3), and Minute empty for a fixed-time plan.
                var detail = JObject.Parse(site.Post("Customer/SelectTaskListDetail", "tasks", ""))["tasklist"].Single(t => (long)t["Id"] == weekly.TaskID);
                Assert.Equal(new[] { k + "2", "sms", "PeriodCycle", "2030-01-03 09:00:00", "每周1;3执行", "", "执行时间:08:00", "Definied" },
                    Fields(detail, "TaskDesc", "Actions", "TaskType", "StartTime", "DayOfWeeks", "Minute", "TigerTime", "TigerType"));

                // GetTaskInfo gives back the form values: tasktype 5 and tigertype 4 for the
                // weekly plan, the reverse of the mapping the Setting test checks.
                var info = JObject.Parse(site.Post("Customer/GetTaskInfo", "id", weekly.TaskID.ToString()))["task"];
                Assert.Equal(new[] { "5", "2", "2030-01-03", "09:00", "4", "1;3", "08:00", "sms" },
                    Fields(info, "tasktype", "executetype", "startdate", "starttime", "tigertype", "perweekday", "fixedexecutetime", "alerttype"));
                info = JObject.Parse(site.Post("Customer/GetTaskInfo", "id", every.TaskID.ToString()))["task"];
                Assert.Equal(new[] { "4", "1", "15" }, Fields(info, "tasktype", "executetype", "mintues"));
                Assert.Contains("任务不存在或已被删除", site.Post("Customer/GetTaskInfo", "id", "0"));

                // The malformed "x" is skipped. Deleting the task also removes its tie row,
                // leaving only the weekly task and its tie.
                Assert.Contains("\"y\"", site.Post("Customer/DeleteTasks", "ids", every.TaskID + ",x"));
            }
            Assert.Equal(new[] { weekly.TaskID }, Read(c => c.Set<TaskInfo>().Where(t => t.TaskDes.StartsWith(k)).Select(t => t.TaskID).ToArray()));
            Assert.Equal(new[] { (int)weekly.TaskID }, Read(c => c.Set<AccessuserTask>().Where(t => t.AccessUserID == unit).Select(t => t.TaskId).ToArray()));
        }

        /// <summary>
        /// Task ids tied to the unit, sorted so they compare as arrays.
        /// </summary>
        private static int[] TasksOf(Guid unit)
        {
            return Read(c => c.Set<AccessuserTask>().Where(t => t.AccessUserID == unit).Select(t => t.TaskId).OrderBy(t => t).ToArray());
        }

        [Fact]
        public void TasksAreAssignedToUnitsAndReassigned()
        {
            var a = Guid.NewGuid();
            var b = Guid.NewGuid();
            using (var site = Site.SignedIn())
            {
                Assert.Contains("action=\"/Customer/AssignTask\"", site.Get("Customer/AssignTask"));
                // Ties every listed task to every listed unit, 2 × 2 rows here. Neither the units
                // nor tasks 7 and 8 exist as rows.
                Assert.Contains("\"y\"", site.Post("Customer/AssignTask", "ids", a + "," + b, "tasks", "7,8"));
                // Posting no tasks is refused and keeps the ties already made.
                Assert.Contains("请选择需要分配的任务", site.Post("Customer/AssignTask", "ids", a.ToString()));
                Assert.Equal(new[] { 7, 8 }, TasksOf(a));
                Assert.Equal(new[] { 7, 8 }, TasksOf(b));

                // The edit page carries the unit id and its current task ids as a comma list.
                var page = site.Get("Customer/EditAssignTask?id=" + a);
                Assert.Contains("value=\"" + a + "\"", page);
                Assert.Contains("value=\"7,8\"", page);
                // Editing replaces the unit's ties with the new list and skips "x". Posting no
                // tasks clears them, whereas AssignTask refuses that.
                Assert.Contains("\"y\"", site.Post("Customer/EditAssignTask", "AccessUserID", a.ToString(), "tasks", "9,x"));
                Assert.Contains("\"y\"", site.Post("Customer/EditAssignTask", "AccessUserID", b.ToString()));
            }
            Assert.Equal(new[] { 9 }, TasksOf(a));
            Assert.Empty(TasksOf(b));
        }

        [Fact]
        public void WarningRulesAreSavedListedShownAndDeletedWithTheirAssignments()
        {
            var k = Key();
            var unit = Guid.NewGuid();
            using (var site = Site.SignedIn())
            {
                Assert.Contains("name=\"VMEmailSlight\"", site.Get("Customer/WarningRule"));
                // The answer is exactly the status object. VMEmailBad later reads True although
                // this add never posts it.
                Assert.Equal("{\"status\":\"y\"}", site.Post("Customer/WarningRule", "Action", "add", "Name", k + "1", "DBCheckPer", "5", "VMBad", "9", "VMEmailMedium", "true", "CpuUse", "80"));
                site.Post("Customer/WarningRule", "Action", "add", "Name", k + "2", "DBCheckPer", "1");
                // Rule ids are strings the site makes. Sorting by name puts rule 1 in ids[0] and
                // rule 2 in ids[1].
                var ids = Read(c => c.Set<MonitorRule>().Where(r => r.Name.StartsWith(k)).OrderBy(r => r.Name).Select(r => r.Id).ToArray());
                site.Post("Customer/WarningRule", "Action", "update", "Id", ids[1], "Name", k + "3", "DBCheckPer", "7", "VMEmailSlight", "true");
                // Ties both rules to the unit, so the delete below can show a tie going away.
                site.Post("Customer/SaveAssignRule", "ids", unit.ToString(), "rules", ids[0] + "," + ids[1]);

                // Checked follows only the "rules" parameter, not the unit's ties: ids[1] is tied
                // yet unchecked.
                var list = JObject.Parse(site.Post("Customer/SelectRuleList", "rules", ids[0]))["rulelist"];
                Assert.True((bool)list.Single(r => (string)r["Id"] == ids[0])["Checked"]);
                Assert.Equal(k + "3", (string)list.Single(r => (string)r["Id"] == ids[1])["Name"]);
                Assert.False((bool)list.Single(r => (string)r["Id"] == ids[1])["Checked"]);

                var rule = JObject.Parse(site.Post("Customer/GetRuleInfo", "id", ids[0]))["rule"];
                Assert.Equal(new[] { "5", "9", "True", "True", "False", "80" }, Fields(rule, "DBCheckPer", "VMBad", "VMEmailBad", "VMEmailMedium", "VMEmailSlight", "CpuUse"));
                rule = JObject.Parse(site.Post("Customer/GetRuleInfo", "id", ids[1]))["rule"];
                // Rule 2 never got a CpuUse, so it comes back null.
                Assert.Equal(new[] { "7", "True", null }, Fields(rule, "DBCheckPer", "VMEmailSlight", "CpuUse"));
                Assert.Contains("规则不存在或已被删除", site.Post("Customer/GetRuleInfo", "id", "nosuch"));

                // Deleting a rule also removes its ties, leaving only ids[1] tied to the unit.
                Assert.Contains("\"y\"", site.Post("Customer/DeleteRules", "ids", ids[0]));
                Assert.Equal(new[] { ids[1] }, Read(c => c.Set<MonitorRule>().Where(r => r.Name.StartsWith(k)).Select(r => r.Id).ToArray()));
                Assert.Equal(new[] { ids[1] }, Read(c => c.Set<AccessuserRule>().Where(r => r.AccessUserID == unit).Select(r => r.RuleId).ToArray()));
            }
        }

        [Fact]
        public void RulesAreAssignedToUnitsReplacingTheirOldOnes()
        {
            var a = Guid.NewGuid();
            var b = Guid.NewGuid();
            Func<Guid, string[]> rulesOf = u => Read(c => c.Set<AccessuserRule>().Where(r => r.AccessUserID == u).Select(r => r.RuleId).OrderBy(r => r).ToArray());
            using (var site = Site.SignedIn())
            {
                // a first gets r0; the next call replaces it, so a ends with only r1 and r2. The
                // "bad" unit id is skipped, and the rule ids need no MonitorRule rows.
                Assert.Contains("\"y\"", site.Post("Customer/SaveAssignRule", "ids", a.ToString(), "rules", "r0"));
                Assert.Contains("\"y\"", site.Post("Customer/SaveAssignRule", "ids", a + "," + b + ",bad", "rules", "r1,r2"));
                // Empty rules are refused and leave a's ties unchanged.
                Assert.Contains("请选择需要分配的规则", site.Post("Customer/SaveAssignRule", "ids", a.ToString(), "rules", ""));
                Assert.Equal(new[] { "r1", "r2" }, rulesOf(a));
                Assert.Equal(new[] { "r1", "r2" }, rulesOf(b));
                var page = site.Get("Customer/AssignRule?id=" + a);
                Assert.Contains("value=\"" + a + "\"", page);
                Assert.Contains("r1", page);
                Assert.Contains("r2", page);
                // Without an id the page still renders the assign form.
                Assert.Contains("action=\"/Customer/SaveAssignRule\"", site.Get("Customer/AssignRule"));
            }
        }
    }
}
