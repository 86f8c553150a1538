/*
 * Signs in through AccountTests.SignedInUser with a start page per area, drives the Manager, Role
 * and Navigation actions, then reads the rows back through Rows to check what was stored. Each
 * test makes unique names with Rows.NewId so repeated runs do not collide. The admin account, role
 * 1 and the sys menu entry serve as fixed points that deletes must leave in place. Replies are
 * checked by substring: "y" marks success, and the Chinese messages mark rejected input.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Net.Http;
using Manage.Model.Models;
using Xunit;

namespace Manage.Tests
{
    /// <summary>
    /// Admin accounts, admin roles and the menu (Manager, Role, Navigation) through the running site.
    /// </summary>
    public class ManagerTests
    {
        [Fact]
        public void ManagersAreAddedEditedAndDeletedButAdminStays()
        {
            User user;
            string a = Rows.NewId("a"), b = Rows.NewId("b");
            using (var site = AccountTests.SignedInUser(out user, "/Manager/Index"))
            {
                Assert.Contains("name=\"RoleId\"", site.Get("Manager/Add"));
                // Two managers under role 1; the second sends only the required fields.
                Assert.Contains("\"y\"", site.Post("Manager/Add", "RoleId", "1", "Username", a, "Password", "pw1", "RealName", "A", "IsLock", "0"));
                Assert.Contains("\"y\"", site.Post("Manager/Add", "RoleId", "1", "Username", b, "Password", "pw2"));
                // Reusing a name is rejected, and so is an empty name.
                Assert.Contains("用户名已存在", site.Post("Manager/Add", "RoleId", "1", "Username", a, "Password", "x"));
                Assert.Contains("提交信息有误", site.Post("Manager/Add", "RoleId", "1", "Username", "", "Password", "x"));
                var added = Rows.Where<Manager>(m => m.Username == a).FirstOrDefault();
                // The stored password differs from the posted one.
                Assert.NotEqual("pw1", added.Password);

                // Keyword search shows a and leaves b out.
                var list = site.Get("Manager/Index?keyword=" + a);
                Assert.Contains(a, list);
                Assert.DoesNotContain(b, list);

                // The edit form shows only the mask, never the stored password.
                Assert.Contains("value=\"******\"", site.Get("Manager/Edit?id=" + added.Id));
                Assert.Equal(HttpStatusCode.NotFound, site.Send(HttpMethod.Get, "Manager/Edit?id=0").StatusCode);
                // Posting the mask keeps the old password. The Username admin in this post is not
                // applied, since the row is still found under a afterwards.
                Assert.Contains("\"y\"", site.Post("Manager/Edit", "Id", added.Id.ToString(), "RoleId", "1", "Username", "admin", "Password", "******", "RealName", "A2", "IsLock", "1"));
                // Without an Id the edit is refused with 用户不存在.
                Assert.Contains("用户不存在", site.Post("Manager/Edit", "RoleId", "1", "Username", Rows.NewId("x"), "Password", "x"));
                var edited = Rows.Where<Manager>(m => m.Username == a).FirstOrDefault();
                Assert.Equal(added.Password, edited.Password);
                Assert.Equal("A2", edited.RealName);
                Assert.Equal(1, edited.IsLock);

                var admin = Rows.Where<Manager>(m => m.Username == "admin").FirstOrDefault();
                Assert.Contains("value=\"admin\"", site.Get("Manager/Edit?id=" + admin.Id));
                // Editing admin with the mask must also leave its password unchanged.
                Assert.Contains("\"y\"", site.Post("Manager/Edit", "Id", admin.Id.ToString(), "RoleId", "1", "Username", "admin", "Password", "******", "RealName", admin.RealName));
                Assert.Equal(admin.Password, Rows.Where<Manager>(m => m.Username == "admin").FirstOrDefault().Password);

                // The delete list mixes admin, both new managers and 0; only a and b go, and admin
                // stays.
                var ids = string.Join(",", admin.Id, added.Id, Rows.Where<Manager>(m => m.Username == b).FirstOrDefault().Id, 0);
                // Delete answers with a redirect rather than a JSON reply.
                Assert.Equal(HttpStatusCode.Redirect, site.Send(HttpMethod.Post, "Manager/Delete", "ids", ids).StatusCode);
            }
            Assert.Null(Rows.Where<Manager>(m => m.Username == a || m.Username == b).FirstOrDefault());
            Assert.NotNull(Rows.Where<Manager>(m => m.Username == "admin").FirstOrDefault());
        }

        [Fact]
        public void RolesCarryTheirRightsPerMenuEntry()
        {
            User user;
            string r1 = Rows.NewId("r"), r2 = Rows.NewId("s");
            using (var site = AccountTests.SignedInUser(out user, "/Role/Index"))
            {
                // The add form has one checkbox per menu entry and action.
                Assert.Contains("name=\"sys_log\" value=\"Delete\"", site.Get("Role/Add"));
                // Repeated sys_log fields give several rights for one entry. r2 has RoleType 1
                // and, as asserted below, stores no rights although it posts home Show.
                Assert.Contains("\"y\"", site.Post("Role/Add", "RoleName", r1, "RoleType", "2", "home", "Show", "sys_log", "Show", "sys_log", "Delete"));
                Assert.Contains("\"y\"", site.Post("Role/Add", "RoleName", r2, "RoleType", "1", "home", "Show"));
                Assert.Contains("提交信息有误", site.Post("Role/Add", "RoleName", "", "RoleType", "2"));
                var role1 = Rows.Where<ManagerRole>(r => r.RoleName == r1).FirstOrDefault();
                var role2 = Rows.Where<ManagerRole>(r => r.RoleName == r2).FirstOrDefault();
                // Reads a role's rights as NavName:ActionType in Id order; ToList runs the query
                // before the strings are built in memory, and a role with no rows gives an empty
                // string.
                Func<int, string> rights = id =>
                {
                    using (var db = Database.Factory())
                        return string.Join(",", db.Get().Set<ManagerRoleValue>().Where(v => v.RoleId == id).OrderBy(v => v.Id).ToList().Select(v => v.NavName + ":" + v.ActionType));
                };
                Assert.Equal("home:Show,sys_log:Show,sys_log:Delete", rights(role1.Id));
                Assert.Equal("", rights(role2.Id));

                var list = site.Get("Role/Index?keyword=" + r1);
                Assert.Contains(r1, list);
                Assert.DoesNotContain(r2, list);

                // The edit form checks the stored rights.
                Assert.Contains("name=\"sys_log\" value=\"Delete\" checked", site.Get("Role/Edit?id=" + role1.Id));
                Assert.Equal(HttpStatusCode.NotFound, site.Send(HttpMethod.Get, "Role/Edit?id=0").StatusCode);
                // Editing replaces the rights: only sys_manager:Edit is left, and the earlier
                // three are gone.
                Assert.Contains("\"y\"", site.Post("Role/Edit", "Id", role1.Id.ToString(), "RoleName", r1 + "b", "RoleType", "2", "sys_manager", "Edit"));
                // Without RoleType the edit is refused.
                Assert.Contains("提交信息有误", site.Post("Role/Edit", "Id", role1.Id.ToString(), "RoleName", r1));
                Assert.Equal(r1 + "b", Rows.Where<ManagerRole>(r => r.Id == role1.Id).FirstOrDefault().RoleName);
                Assert.Equal("sys_manager:Edit", rights(role1.Id));

                // Delete answers 404 to GET, so it is reachable only by POST.
                Assert.Equal(HttpStatusCode.NotFound, site.Send(HttpMethod.Get, "Role/Delete?ids=" + role1.Id).StatusCode);
                // Role 1 in the list survives, while both new roles and their rights go.
                Assert.Equal(HttpStatusCode.Redirect, site.Send(HttpMethod.Post, "Role/Delete", "ids", role1.Id + "," + role2.Id + ",1").StatusCode);
                Assert.Null(Rows.Where<ManagerRole>(r => r.Id == role1.Id || r.Id == role2.Id).FirstOrDefault());
                Assert.Equal("", rights(role1.Id));
                Assert.NotNull(Rows.Where<ManagerRole>(r => r.Id == 1).FirstOrDefault());
            }
        }

        [Fact]
        public void NavigationEntriesFormATree()
        {
            User user;
            string n1 = Rows.NewId("n"), n2 = Rows.NewId("m");
            // The existing sys entry is the parent of the first new entry.
            var sys = Rows.Where<Navigation>(n => n.Name == "sys").FirstOrDefault();
            using (var site = AccountTests.SignedInUser(out user, "/Navigation/Index"))
            {
                // The index draws the tree with ├ markers and folder icons.
                Assert.Contains("├&nbsp;</span><span class=\"glyphicon glyphicon-folder-close\"> </span> 用户管理", site.Get("Navigation/Index"));
                Assert.Contains("selected=\"selected\" value=\"" + sys.Id + "\"", site.Get("Navigation/Add?id=" + sys.Id));
                // Two ActionType values are stored joined by a comma.
                Assert.Contains("\"y\"", site.Post("Navigation/Add", "ParentId", sys.Id.ToString(), "Name", n1, "Title", "T1", "SortId", "1", "ActionType", "Show", "ActionType", "View"));
                var nav1 = Rows.Where<Navigation>(n => n.Name == n1).FirstOrDefault();
                Assert.Equal("Show,View", nav1.ActionType);
                Assert.Contains("\"y\"", site.Post("Navigation/Add", "ParentId", nav1.Id.ToString(), "Name", n2, "Title", "T2"));
                // An empty Title is refused.
                Assert.Contains("信息填写有误", site.Post("Navigation/Add", "Name", n2, "Title", ""));
                // The child T2 is drawn one level deeper, behind a 24px spacer.
                Assert.Contains("width:24px;\"></span><span>├&nbsp;</span><span class=\"glyphicon glyphicon-folder-close\"> </span> T2", site.Get("Navigation/Index"));

                Assert.Contains("value=\"View\" checked", site.Get("Navigation/Edit?id=" + nav1.Id));
                Assert.Equal(HttpStatusCode.NotFound, site.Send(HttpMethod.Get, "Navigation/Edit?id=0").StatusCode);
                // ParentId 0 moves the entry to the top level, and ActionType is replaced rather
                // than added to.
                Assert.Contains("\"y\"", site.Post("Navigation/Edit", "Id", nav1.Id.ToString(), "ParentId", "0", "Name", n1, "Title", "T1b", "ActionType", "Edit"));
                Assert.Contains("信息填写有误", site.Post("Navigation/Edit", "Id", nav1.Id.ToString(), "Name", "", "Title", "T"));
                var edited = Rows.Where<Navigation>(n => n.Id == nav1.Id).FirstOrDefault();
                Assert.Equal("T1b|0|Edit", edited.Title + "|" + edited.ParentId + "|" + edited.ActionType);

                var nav2 = Rows.Where<Navigation>(n => n.Name == n2).FirstOrDefault();
                // Both entries go in one delete.
                Assert.Equal(HttpStatusCode.Redirect, site.Send(HttpMethod.Post, "Navigation/Delete", "ids", nav1.Id + "," + nav2.Id).StatusCode);
            }
            Assert.Null(Rows.Where<Navigation>(n => n.Name == n1 || n.Name == n2).FirstOrDefault());
        }
    }
}
