/*
 * Exercises the running site end to end. A Site client keeps the sign-in cookie, and
 * Database.Factory seeds rows and checks them afterwards. It covers the System account and
 * ordinary User accounts on both login forms, the menu built from UserModule relations, sign-out,
 * the ManagerLog pages, and the redirect to /Error/NotAuthority when the signed-in user lacks the
 * controller's module. The last test rewrites Manage.Web's Web.config to switch the version
 * setting. It then polls until the restarted site answers as expected, and it always restores the
 * file.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using Manage.Model.Models;
using Xunit;

namespace Manage.Tests
{
    /// <summary>
    /// Sign-in, the main frame, sign-out, the admin log and BaseController's authorization through the running site.
    /// </summary>
    public class AccountTests
    {
        /// <summary>A new User account given modules with these urls (UserModule), signed in.</summary>
        internal static Site SignedInUser(out User user, params string[] urls)
        {
            // An 8-hex-digit Guid suffix keeps Account unique across runs. The password "pw" is
            // the one SignedIn and PostOnceSettled use later.
            user = new User { Account = "u-" + Guid.NewGuid().ToString("N").Substring(0, 8), Password = "pw", Name = "Tester" };
            using (var db = Database.Factory())
            {
                db.Get().Set<User>().Add(user);
                foreach (var url in urls)
                {
                    // IconName is "icon" plus the url, so a module at "/Home/Main" shows up in the
                    // page as "icon/Home/Main".
                    var module = new Module { Name = "m" + url, Url = url, IconName = "icon" + url, CascadeId = ".0.", SortNo = 1 };
                    db.Get().Set<Module>().Add(module);
                    // user.Id and module.Id are read before SaveChanges, in the same unit as the
                    // rows they link.
                    db.Get().Set<Relevance>().Add(new Relevance { Key = "UserModule", FirstId = user.Id, SecondId = module.Id });
                }
                db.Get().SaveChanges();
            }
            // Signing in also writes one Login log row, which the test at Logs(user.Id) counts.
            // The caller owns and disposes the returned Site.
            return Site.SignedIn(user.Account, "pw");
        }

        /// <summary>
        /// Counts "Login" entries for one user id. The tests compare the value before and after a
        /// sign-in.
        /// </summary>
        private static int Logs(string userId)
        {
            using (var db = Database.Factory())
                return db.Get().Set<ManagerLog>().Count(l => l.UserId == userId && l.ActionType == "Login");
        }

        [Fact]
        public void SystemSignsInWithTheConfiguredPasswordAndSeesItsMenu()
        {
            // The module has no Relevance row. If it appears in the menu, the System account sees
            // every module, not only related ones.
            var name = "menu-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var db = Database.Factory())
            {
                db.Get().Set<Module>().Add(new Module { Name = name, Url = "/ManagerLog/Index", CascadeId = ".0.", SortNo = 1 });
                db.Get().SaveChanges();
            }
            // The System account's log rows are keyed by the empty Guid's string form.
            var logs = Logs(Guid.Empty.ToString());
            using (var site = new Site())
            {
                Assert.Contains("name=\"Password\"", site.Get("Account/Login"));
                // A wrong password re-renders the form with an error text and sets no Token
                // cookie.
                Assert.Contains("密码错误", site.Post("Account/Login", "Username", "System", "Password", "wrong"));
                Assert.Null(site.Cookies.GetCookies(Site.Address)["Token"]);

                // On success the response body carries the "/home/Index" target, and the Token
                // cookie is set.
                Assert.Contains("/home/Index", site.Post("Account/Login", "Username", "System", "Password", Site.SystemPassword));
                Assert.NotNull(site.Cookies.GetCookies(Site.Address)["Token"]);
                Assert.Equal(logs + 1, Logs(Guid.Empty.ToString()));
                Assert.Contains(name, site.Get("Home/Index"));
                Assert.Contains(name, site.Post("Home/GetMenuData"));

                // Send returns the raw response, so the redirect's Location header can be checked
                // rather than followed.
                var answer = site.Send(HttpMethod.Get, "Account/Logout");
                Assert.Equal("/Account/Login", answer.Headers.Location.ToString());
                // After logout the old cookie no longer admits Home/Index, which redirects again.
                Assert.Equal(HttpStatusCode.Redirect, site.Send(HttpMethod.Get, "Home/Index").StatusCode);
            }
        }

        [Fact]
        public void AUserAccountSignsInOnBothFormsAndSeesOnlyItsModules()
        {
            User user;
            // The helper is used only to create the user and its module. It also signs in once,
            // which is why Logs(user.Id) is 1 below.
            using (SignedInUser(out user, "/Home/Main")) { }
            using (var db = Database.Factory())
            {
                db.Get().Set<Module>().Add(new Module { Name = "not-" + user.Account, Url = "/X/Index", CascadeId = ".0.", SortNo = 1 });
                db.Get().SaveChanges();
            }
            Assert.Equal(1, Logs(user.Id));
            using (var site = new Site())
            {
                // Account/Index is the second login form. It uses lower-case field names, and its
                // failure text differs from Account/Login's.
                Assert.Contains("name=\"username\"", site.Get("Account/Index"));
                Assert.Contains("登录失败", site.Post("Account/Index", "username", user.Account, "password", "wrong"));
                Assert.Contains("/home/index", site.Post("Account/Index", "username", user.Account, "password", "pw"));
                Assert.NotNull(site.Cookies.GetCookies(Site.Address)["Token"]);

                var page = site.Get("Home/Index");
                Assert.Contains("Tester", page);
                Assert.Contains("openUrl('/Home/Main',this)", page);
                Assert.Contains("icon/Home/Main", page);
                var menu = site.Post("Home/GetMenuData");
                Assert.Contains("/Home/Main", menu);
                Assert.DoesNotContain("not-" + user.Account, menu);

                // Home/Logout ends the session the same way as Account/Logout.
                Assert.Equal("/Account/Login", site.Send(HttpMethod.Get, "Home/Logout").Headers.Location.ToString());
                Assert.Equal(HttpStatusCode.Redirect, site.Send(HttpMethod.Get, "Home/Index").StatusCode);
            }
        }

        [Fact]
        public void TheAdminLogListsPagesLoadsAndDeletes()
        {
            var name = "log-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The two rows share one unique Username and differ in AddTime by a minute. The newer
            // row therefore comes first on a page of size 1.
            var rows = new[] { new ManagerLog { Username = name, ActionType = "A", Remark = "first", AddTime = DateTime.Now.AddMinutes(-1) },
                               new ManagerLog { Username = name, ActionType = "B", Remark = "second", AddTime = DateTime.Now } };
            using (var db = Database.Factory())
            {
                db.Get().Set<ManagerLog>().AddRange(rows);
                db.Get().SaveChanges();
            }
            User user;
            using (var site = SignedInUser(out user, "/ManagerLog/Index"))
            {
                var page = site.Get("ManagerLog/Index?pageSize=1&keyword=" + name);
                Assert.Contains("second", page);
                Assert.DoesNotContain("first", page);
                Assert.Contains("共2条记录", page);
                // "ManagerLog/" with no action still serves the list. Page 2 of size 1 holds the
                // older row.
                Assert.Contains("first", site.Get("ManagerLog/?keyword=" + name + "&pageSize=1&page=2"));
                // Prefixing the keyword with "x" matches no row, so the name does not appear in
                // any cell.
                Assert.DoesNotContain("<td>" + name, site.Get("ManagerLog/Index?keyword=x" + name));
                Assert.Contains("\"Username\":\"" + name, site.Get("ManagerLog/Load?page=1&limit=100000"));

                // The trailing id 0 matches no row, and the delete still redirects. The database
                // check afterwards confirms that both real rows are gone.
                var answer = site.Send(HttpMethod.Post, "ManagerLog/Delete", "ids", rows[0].Id + "," + rows[1].Id + ",0");
                Assert.Equal(HttpStatusCode.Redirect, answer.StatusCode);
            }
            using (var db = Database.Factory())
                Assert.False(db.Get().Set<ManagerLog>().Any(l => l.Username == name));
        }

        [Fact]
        public void APageIsNotServedWithoutSignIn()
        {
            // A fresh Site has no cookie, so the request is sent unsigned.
            using (var site = new Site())
            {
                var answer = site.Send(HttpMethod.Get, "Home/Index");
                Assert.Equal(HttpStatusCode.Redirect, answer.StatusCode);
                Assert.Contains("/Account/Login", answer.Headers.Location.ToString());
            }
        }

        [Fact]
        public void AnAuthenticateActionNeedsTheControllersModule()
        {
            User user;
            using (var site = SignedInUser(out user, "/Home/Main"))
            {
                // The user holds only /Home/Main, so any action of ManagerLog is refused.
                Assert.Equal("/Error/NotAuthority", site.Send(HttpMethod.Get, "ManagerLog/Index").Headers.Location.ToString());
                // The GET Manager/Add has no [Authenticate]; its POST has.
                Assert.Contains("name=\"Username\"", site.Get("Manager/Add"));
                // The user's own account is posted as Username. The database check below proves
                // that the refused POST created no Manager.
                var answer = site.Send(HttpMethod.Post, "Manager/Add", "RoleId", "1", "Username", user.Account, "Password", "p");
                Assert.Equal("/Error/NotAuthority", answer.Headers.Location.ToString());
                // Location?. makes a response that is not a redirect fail the equality instead of
                // throwing.
                foreach (var path in new[] { "Manager/Edit?id=1", "Role/Edit?id=1", "ManagerLog/Load?page=1&limit=1", "ResourceManager/ShowList" })
                    Assert.Equal("/Error/NotAuthority", site.Send(HttpMethod.Get, path).Headers.Location?.ToString());
                Assert.Equal("/Error/NotAuthority", site.Send(HttpMethod.Post, "Applications/Add", "Name", user.Account).Headers.Location?.ToString());
                Assert.Contains("没有权限", site.Get("Error/NotAuthority"));
            }
            using (var db = Database.Factory())
            {
                Assert.False(db.Get().Set<Manager>().Any(m => m.Username == user.Account));
                Assert.False(db.Get().Set<Application>().Any(a => a.Name == user.Account));
            }
        }

        [Fact]
        public void TheDemoVersionRefusesAPostOfAnAuthenticateAction()
        {
            // Walks up from the test output folder until a directory holds Manage.Web/Web.config.
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Manage.Web", "Web.config"))) dir = dir.Parent;
            var config = Path.Combine(dir.FullName, "Manage.Web", "Web.config");
            var text = File.ReadAllText(config);
            // The exact empty setting must be present, otherwise the Replace below would change
            // nothing.
            const string setting = "<add key=\"version\" value=\"\" />";
            Assert.Contains(setting, text);
            User user;
            // Giving the user /Manager/Index lets the POST pass authorization. Any difference in
            // status then comes only from the version setting.
            using (SignedInUser(out user, "/Manager/Index")) { }
            try
            {
                File.WriteAllText(config, text.Replace(setting, "<add key=\"version\" value=\"demo\" />"));
                Assert.Equal(HttpStatusCode.BadRequest, PostOnceSettled(user, HttpStatusCode.BadRequest));
            }
            finally
            {
                // The original text is written back even if the demo assertion fails, so later
                // runs start from an empty version.
                File.WriteAllText(config, text);
            }
            Assert.Equal(HttpStatusCode.OK, PostOnceSettled(user, HttpStatusCode.OK));
        }

        /// <summary>An invalid Manager/Add, repeated until the site (restarted on its Web.config) answers with the status.</summary>
        private static HttpStatusCode PostOnceSettled(User user, HttpStatusCode expected)
        {
            // Unused is the starting value because no response can return it. The loop ends on the
            // expected code or after 60 one-second tries.
            var code = HttpStatusCode.Unused;
            for (var i = 0; i < 60 && code != expected; i++)
            {
                Thread.Sleep(1000);
                try
                {
                    // Each try signs in anew. Errors while the site restarts are swallowed and the
                    // next try follows.
                    using (var site = Site.SignedIn(user.Account, "pw"))
                        code = site.Send(HttpMethod.Post, "Manager/Add", "RoleId", "0").StatusCode;
                }
                catch (Exception) { }
            }
            // The last code seen is returned, so a timeout shows up in the caller's Assert.Equal
            // as the actual status.
            return code;
        }
    }
}
