/*
 * Rows gives the tests direct database access and page checks. OrgResourceTests drives the org,
 * relevance, resource item and resource manager actions plus the Home permission queries. Each
 * test makes its own ids with NewId, writes fixtures with Save, acts through a signed-in Site and
 * reads back with Find or Where, each on its own short-lived context. Replies are checked against
 * Ok and Failed, which are substrings of the JSON Code field.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Manage.Model.Models;
using Xunit;

namespace Manage.Tests
{
    /// <summary>Test rows and pages for the permission-library jobs.</summary>
    public static class Rows
    {
        public static string NewId(string prefix)
        {
            // The prefix plus eight hex characters; for example, org gives an 11-character id.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        public static void Save(params object[] rows)
        {
            using (var db = Database.Factory())
            {
                var context = db.Get();
                // Each row goes to the set of its own runtime type, so one call can save mixed
                // types with a single SaveChanges.
                foreach (var row in rows) context.Set(row.GetType()).Add(row);
                context.SaveChanges();
            }
        }

        public static T Find<T>(string id) where T : class
        {
            // The context is disposed before the caller sees the entity, and a missing key gives
            // null.
            using (var db = Database.Factory()) return db.Get().Set<T>().Find(id);
        }

        public static System.Collections.Generic.List<T> Where<T>(Func<T, bool> where) where T : class
        {
            // AsEnumerable loads the whole table and filters in memory, so any delegate works, but
            // the cost grows with the table.
            using (var db = Database.Factory()) return db.Get().Set<T>().AsEnumerable().Where(where).ToList();
        }

        /// <summary>Gives System a menu entry per controller (Authenticate needs one), then reads each page.</summary>
        public static void Pages(Site site, params string[] paths)
        {
            using (var db = Database.Factory())
            {
                var context = db.Get();
                // OrgManager/Index and ResourceItem/UserIndex map to /OrgManager/Index and
                // /ResourceItem/Index; Distinct and the Any check keep one Module per controller
                // across calls and runs.
                foreach (var url in paths.Select(p => "/" + p.Split('/')[0] + "/Index").Distinct())
                    if (!context.Set<Module>().Any(m => m.Url == url))
                        context.Set<Module>().Add(new Module { Name = url, Url = url, CascadeId = ".0.", SortNo = 9 });
                context.SaveChanges();
            }
            // Every listed page must render a heading.
            foreach (var path in paths) Assert.Contains("</h2>", site.Get(path));
        }

        public static User NewUser(int status = 0)
        {
            // Status defaults to 0; the tests pass 1 for a user that GetUsersList must leave out.
            var user = new User { Account = NewId("acc"), Password = "pw", Name = NewId("name"), Status = status };
            Save(user);
            return user;
        }

        /// <summary>
        /// Markers looked for in JSON replies.
        /// </summary>
        public const string Ok = "\"Code\":200";
        public const string Failed = "\"Code\":500";
    }

    /// <summary>Orgs, relations, resources and resource items (issue 13).</summary>
    public class OrgResourceTests
    {
        [Fact]
        public void OrgsAreAddedUpdatedLinkedAndDeleted()
        {
            string a = Rows.NewId("org"), b = Rows.NewId("org"), userId = Rows.NewId("u"), roleId = Rows.NewId("r");
            using (var site = Site.SignedIn())
            {
                Rows.Pages(site, "OrgManager/Index");
                Assert.Contains(Rows.Ok, site.Post("OrgManager/Add", "Id", a, "Name", "OrgA", "SortNo", "1", "CustomCode", "A"));
                Assert.Contains(Rows.Ok, site.Post("OrgManager/Add", "Id", b, "Name", "OrgB", "ParentId", a, "SortNo", "2"));
                // The sign-in has loaded every org for System before the update.
                Assert.Contains(Rows.Ok, site.Post("OrgManager/Update", "Id", b, "Name", "OrgB2", "ParentId", a, "SortNo", "3"));
                Assert.Equal("OrgB2", Rows.Find<Org>(b).Name);
                Assert.Contains(Rows.Failed, site.Post("OrgManager/Update", "Id", Rows.NewId("none"), "Name", "x"));

                // Links the user to both orgs and the role to b only; several secIds go in one
                // call.
                site.Post("RelevanceManager/Assign", "type", "UserOrg", "firstId", userId, "secIds", a, "secIds", b);
                site.Post("RelevanceManager/Assign", "type", "RoleOrg", "firstId", roleId, "secIds", b);
                var forUser = site.Get("OrgManager/LoadForUser?firstId=" + userId);
                Assert.Contains("\"Id\":\"" + a + "\"", forUser);
                Assert.Contains("\"Name\":\"OrgB2\"", forUser);
                // The role sees b but not a.
                Assert.DoesNotContain("\"Id\":\"" + a, site.Get("OrgManager/LoadForRole?firstId=" + roleId));
                Assert.Contains(b, site.Get("OrgManager/LoadForRole?firstId=" + roleId));

                // After both orgs are deleted, the user's org list is an empty JSON array.
                Assert.Contains(Rows.Ok, site.Post("OrgManager/Delete", "ids", a, "ids", b));
                Assert.Null(Rows.Find<Org>(a));
                Assert.Equal("[]", site.Get("OrgManager/LoadForUser?firstId=" + userId));
            }
        }

        [Fact]
        public void RelationsGiveModulesHideUnitsAndHoldFields()
        {
            var user = Rows.NewUser();
            string roleId = Rows.NewId("r"), table = Rows.NewId("t");
            // The module's Url is the page that mayOpen requests, so access follows the role's
            // modules.
            var module = new Module { Name = Rows.NewId("m"), Url = "/ResourceManager/Index", CascadeId = ".0.", SortNo = 1 };
            var unit = new Accessuser { AccessUserID = Guid.NewGuid(), UnitName = Rows.NewId("unit"), Actived = true, TechnicalPersonId = user.Id };
            Rows.Save(module, unit, new Role { Id = roleId, Name = roleId });
            using (var system = Site.SignedIn())
            using (var site = Site.SignedIn(user.Account, "pw"))
            {
                Func<bool> mayOpen = () => site.Send(HttpMethod.Get, "ResourceManager/Index").StatusCode == HttpStatusCode.OK;
                // Before any relation exists, the user may not open the page.
                Assert.False(mayOpen());
                Assert.Contains(Rows.Ok, system.Post("RelevanceManager/Assign", "type", "UserRole", "firstId", user.Id, "secIds", roleId));
                Assert.Contains(Rows.Ok, system.Post("RelevanceManager/Assign", "type", "RoleModule", "firstId", roleId, "secIds", module.Id));
                // Assigning again adds no duplicate, and the role still has a single Relevance.
                system.Post("RelevanceManager/Assign", "type", "RoleModule", "firstId", roleId, "secIds", module.Id);
                Assert.Single(Rows.Where<Relevance>(r => r.FirstId == roleId));
                Assert.True(mayOpen());
                Assert.Contains(Rows.Ok, system.Post("RelevanceManager/UnAssign", "type", "RoleModule", "firstId", roleId, "secIds", module.Id));
                Assert.False(mayOpen());
                // Assign without secIds fails.
                Assert.Contains(Rows.Failed, system.Post("RelevanceManager/Assign", "type", "UserRole", "firstId", user.Id));

                // A "hide" data permission on MonitorCenterList takes the unit out of the user's unit list.
                Func<int> count = () => int.Parse(System.Text.RegularExpressions.Regex.Match(site.Post("Home/SelectCount"), "\"data\":(\\d+)").Groups[1].Value);
                int visible = count();
                Assert.True(visible >= 1);
                string[] hide = { "type", "UserDataAuthority", "firstId", user.Id, "tablename", "MonitorCenterList", "dataId", unit.AccessUserID.ToString(), "secIds", "hide" };
                Assert.Contains(Rows.Ok, system.Post("RelevanceManager/AssignDataAuthority", hide));
                // Hiding the unit lowers the count by one, and unassigning restores it.
                Assert.Equal(visible - 1, count());
                Assert.Contains(Rows.Ok, system.Post("RelevanceManager/UnAssignDataAuthority", hide));
                Assert.Equal(visible, count());

                string[] fields = { "type", "UserField", "firstId", user.Id, "tablename", table, "secIds", "UnitName", "secIds", "Address" };
                // Posting the same fields twice still leaves two rows, one per field.
                system.Post("RelevanceManager/AssignField", fields);
                Assert.Contains(Rows.Ok, system.Post("RelevanceManager/AssignField", fields));
                Assert.Equal(2, Rows.Where<Relevance>(r => r.Description == table && r.DataId == null).Count);
                // Removing Address leaves only UnitName.
                Assert.Contains(Rows.Ok, system.Post("RelevanceManager/UnAssignField", "type", "UserField", "firstId", user.Id, "tablename", table, "secIds", "Address"));
                Assert.Equal("UnitName", Rows.Where<Relevance>(r => r.Description == table).Single().SecondId);
            }
        }

        [Fact]
        public void ResourceItemsAreListedByResourceAndSharedUnderANewResource()
        {
            string res = Rows.NewId("res"), i1 = Rows.NewId("ri"), i2 = Rows.NewId("ri"), share = Rows.NewId("ri");
            using (var site = Site.SignedIn())
            {
                Rows.Pages(site, "ResourceItem/Index", "ResourceItem/UserIndex", "ResourceItem/RoleIndex", "ResourceItem/OrgIndex", "ResourceItem/DataAuthorityIndex");
                Assert.Contains(Rows.Ok, site.Post("ResourceItem/Add", "Id", i1, "ResourceId", res, "Users", "amy", "Authoritys", "edit"));
                Assert.Contains(Rows.Ok, site.Post("ResourceItem/Add", "Id", i2, "ResourceId", res, "Users", "bob", "Roles", "r1", "Authoritys", "view"));
                Assert.Contains(Rows.Ok, site.Post("ResourceItem/Update", "Id", i2, "ResourceId", res, "Users", "bob,carl", "Authoritys", "view,export"));
                Assert.Equal("view,export", Rows.Find<ResourceItem>(i2).Authoritys);
                Assert.Contains(Rows.Failed, site.Post("ResourceItem/Update", "Id", Rows.NewId("none"), "ResourceId", res));

                // With one item per page the count still covers both, and the test expects i2 on
                // page 1 and i1 on page 2.
                var page = site.Get("ResourceItem/Load?ResourceId=" + res + "&page=1&limit=1");
                Assert.Contains("\"count\":2", page);
                Assert.Contains(i2, page);
                Assert.DoesNotContain(i1, page);
                Assert.Contains(i1, site.Get("ResourceItem/Load?ResourceId=" + res + "&page=2&limit=1"));

                // AddForShare returns the new resource id as a JSON string, hence the trimmed
                // quotes; the id starts with system, and the resource is named 分享功能自动生成.
                var shared = site.Post("ResourceItem/AddForShare", "Id", share, "Users", "amy", "Authoritys", "share").Trim('"');
                Assert.StartsWith("system", shared);
                Assert.Equal("分享功能自动生成", Rows.Find<Resource>(shared).Name);
                Assert.Equal(shared, Rows.Find<ResourceItem>(share).ResourceId);
                // A second call with the same item Id returns an empty JSON string.
                Assert.Equal("\"\"", site.Post("ResourceItem/AddForShare", "Id", share));

                // Deleting i1 and the shared item leaves i2 in place.
                Assert.Contains(Rows.Ok, site.Post("ResourceItem/Delete", "ids", i1, "ids", share));
                Assert.Null(Rows.Find<ResourceItem>(i1));
                Assert.NotNull(Rows.Find<ResourceItem>(i2));
            }
        }

        [Fact]
        public void ResourceManagerListsEveryResource()
        {
            var res = new Resource { Id = Rows.NewId("res"), Name = Rows.NewId("name"), AppId = "a" };
            Rows.Save(res);
            using (var site = Site.SignedIn())
            {
                Rows.Pages(site, "ResourceManager/Index", "ResourceManager/Add");
                var list = site.Post("ResourceManager/ShowList");
                // The reply starts with result y and includes the saved resource.
                Assert.StartsWith("{\"result\":\"y\"", list);
                Assert.Contains("\"Name\":\"" + res.Name + "\"", list);
            }
        }

        [Fact]
        public void HomeAnswersWhatTheSignedInUserMayDoOnRowsAndResources()
        {
            var user = Rows.NewUser();
            var inactive = Rows.NewUser(1);
            // The second resource's Id starts with system, and the test expects GetResourceList to
            // leave it out.
            string roleId = Rows.NewId("r"), orgId = Rows.NewId("o"), table = Rows.NewId("t"), res = Rows.NewId("res"), other = Rows.NewId("res");
            var unit = new Accessuser { AccessUserID = Guid.NewGuid(), UnitName = "u", ResourceId = res };
            // Builds a row-level Relevance for this test's table from key, owner, granted right
            // and data id.
            Func<string, string, string, string, Relevance> rel = (key, first, second, data) => new Relevance { Key = key, FirstId = first, SecondId = second, Description = table, DataId = data };
            Rows.Save(new Role { Id = roleId, Name = roleId }, new Org { Id = orgId, Name = orgId }, unit,
                new Resource { Id = res, Name = res }, new Resource { Id = "system" + other, Name = other },
                new Relevance { Key = "UserRole", FirstId = user.Id, SecondId = roleId }, new Relevance { Key = "UserOrg", FirstId = user.Id, SecondId = orgId },
                rel("UserDataAuthority", user.Id, "view", "d1"), rel("OrgDataAuthority", orgId, "export", "d1"), rel("RoleDataAuthority", roleId, "delete", "d2"),
                rel("UserDataAuthority", Rows.NewId("u"), "edit", "d3"),
                new ResourceItem { ResourceId = res, Users = user.Account, Authoritys = "edit" },
                new ResourceItem { ResourceId = res, Users = "someone", Roles = roleId, Authoritys = "view" },
                new ResourceItem { ResourceId = res, Users = "someone", Roles = "x", Orgs = "y", Authoritys = "none" });
            using (var site = Site.SignedIn(user.Account, "pw"))
            {
                var rows = site.Post("Home/LoadAuthorizedByRow", "tablename", table);
                // d1 collects view from the user's own row and export from the user's org, and d2
                // gets delete from the role; d3 belongs to another user.
                Assert.Contains("{\"dataId\":\"d1\",\"SecondIdlist\":[\"view\",\"export\"]}", rows);
                Assert.Contains("{\"dataId\":\"d2\",\"SecondIdlist\":[\"delete\"]}", rows);
                Assert.DoesNotContain("d3", rows);

                var byResource = site.Post("Home/LoadAuthorizedByResourceId", "tablename", "Accessuser");
                // Cuts the reply from this unit's id to the next } so that only its entry is
                // checked.
                var mine = byResource.Substring(byResource.IndexOf(unit.AccessUserID.ToString()));
                mine = mine.Substring(0, mine.IndexOf('}'));
                // edit comes from the item naming the user's account and view from the item naming
                // its role; the none item names neither.
                Assert.Contains("\"edit\"", mine);
                Assert.Contains("\"view\"", mine);
                Assert.DoesNotContain("\"none\"", mine);

                var items = site.Post("Home/GetResourceItemList", "ResourceId", res);
                // The item list for a resource includes every item, even ones that do not apply to
                // the user, and an unknown resource gives [].
                Assert.Contains("\"Authoritys\":\"none\"", items);
                Assert.Equal("[]", site.Post("Home/GetResourceItemList", "ResourceId", "nothing"));

                var users = site.Post("Home/GetUsersList");
                Assert.Contains("{\"id\":\"" + user.Id + "\",\"account\":\"" + user.Account + "\",\"name\":\"" + user.Name + "\"}", users);
                // The inactive user, with Status 1, is left out.
                Assert.DoesNotContain(inactive.Id, users);

                var resources = site.Post("Home/GetResourceList");
                Assert.Contains(res, resources);
                Assert.DoesNotContain(other, resources);
            }
        }
    }
}
