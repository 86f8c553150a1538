/*
 * Drives the category, application, data-permission and field-permission pages through a signed-in
 * Site. Rows seeds rows before a request and reads them back after one. Every id and name gets a
 * unique Rows.NewId part, so filters by type, key or table see only this run's rows. Rows.Ok and
 * Rows.Failed are the texts a success or failure response must contain. The last test signs in a
 * second time, as the seeded user, to read the merged field list.
 */
using System;
using System.Net;
using System.Net.Http;
using Manage.Model.Models;
using Xunit;

namespace Manage.Tests
{
    /// <summary>Categories, applications, data permissions and field permissions (issue 14).</summary>
    public class CategoryFieldTests
    {
        [Fact]
        public void CategoriesAreAddedFilteredPagedAndDeleted()
        {
            string type = Rows.NewId("type"), c1 = Rows.NewId("c"), c2 = Rows.NewId("c"), c3 = Rows.NewId("c");
            Rows.Save(new CategoryType { Id = type, Name = "TypeName" + type, CreateTime = DateTime.Now });
            using (var site = Site.SignedIn())
            {
                Rows.Pages(site, "Categories/Index");
                Assert.Contains(Rows.Ok, site.Post("Categories/Add", "Id", c1, "Name", "Area" + type, "TypeId", type, "SortNo", "2"));
                // c2 is disabled and has the lowest SortNo. The listing below still counts it and
                // puts it first.
                Assert.Contains(Rows.Ok, site.Post("Categories/Add", "Id", c2, "Name", "North" + type, "TypeId", type, "SortNo", "1", "Disabled", "true"));
                // c3's name does not contain the type id, so the key search below leaves it out.
                Assert.Contains(Rows.Ok, site.Post("Categories/Add", "Id", c3, "Name", "Other", "TypeId", type, "SortNo", "3"));
                Assert.Contains(Rows.Ok, site.Post("Categories/Update", "Id", c3, "Name", "Other2", "TypeId", type, "SortNo", "4"));
                Assert.Equal("Other2", Rows.Find<Category>(c3).Name);
                // An update of an id that does not exist answers with the failure text.
                Assert.Contains(Rows.Failed, site.Post("Categories/Update", "Id", Rows.NewId("none"), "Name", "x"));

                // With limit 2 the count is still 3. Page 1 holds c2 (SortNo 1) before c1 (SortNo
                // 2), and c3, now at SortNo 4, falls to page 2.
                var all = site.Get("Categories/All?TypeId=" + type + "&page=1&limit=2");
                Assert.Contains("\"count\":3", all);
                Assert.True(all.IndexOf(c2) < all.IndexOf(c1));
                Assert.DoesNotContain(c3, all);
                // key matches the names "Area"+type and "North"+type but not "Other2", giving 2.
                var byKey = site.Get("Categories/All?key=" + type + "&page=1&limit=10");
                Assert.Contains("\"count\":2", byKey);
                Assert.Contains("\"Name\":\"TypeName" + type + "\"", site.Get("Categories/AllTypes"));

                // After Categories/Delete, Rows.Find returns null, so the row is gone, not just
                // flagged.
                Assert.Contains(Rows.Ok, site.Post("Categories/Delete", "ids", c3));
                Assert.Null(Rows.Find<Category>(c3));
            }
        }

        [Fact]
        public void CategoryManagerShowsTheTreeAndTheCategoriesBelowOne()
        {
            string name = Rows.NewId("Area");
            var parent = new Category { Name = name, TypeId = "t", SortNo = 2 };
            var child = new Category { Name = name + "North", TypeId = "t", SortNo = 1 };
            // Nothing ties child to parent except their common TypeId "t" and the name prefix. The
            // third category also shares "t" but not the prefix.
            Rows.Save(parent, child, new Category { Name = Rows.NewId("Other"), TypeId = "t" });
            using (var site = Site.SignedIn())
            {
                Rows.Pages(site, "CategoryManager/Index", "CategoryManager/Add");
                Assert.Contains("<td>" + name + "North</td>", site.Get("CategoryManager/Index"));
                Assert.Contains("\"Id\":\"" + child.Id + "\"", site.Get("CategoryManager/LoadForTree"));
                var below = site.Post("CategoryManager/loadById", "Id", parent.Id);
                Assert.StartsWith("{\"y\":[{\"text\":\"" + name + "North\"", below);
                Assert.Contains("\"typeName\":\"" + name + "\"", below);
                Assert.DoesNotContain("Other", below);
                // An unknown id still answers with an empty "y" list rather than an error.
                Assert.Equal("{\"y\":[]}", site.Post("CategoryManager/loadById", "Id", Rows.NewId("none")));
            }
        }

        [Fact]
        public void ApplicationsAreAddedUpdatedListedAndDeleted()
        {
            string a1 = Rows.NewId("app"), a2 = Rows.NewId("app");
            using (var site = Site.SignedIn())
            {
                Assert.Contains(Rows.Ok, site.Post("Applications/Add", "Id", a1, "Name", "App1", "AppSecret", "s1"));
                Assert.Contains(Rows.Ok, site.Post("Applications/Add", "Id", a2, "Name", "App2", "AppSecret", "s2"));
                // Update sets the Disable flag from the posted form, and the stored row confirms
                // it.
                Assert.Contains(Rows.Ok, site.Post("Applications/Update", "Id", a2, "Name", "App2b", "AppSecret", "s2b", "Disable", "true"));
                Assert.True(Rows.Find<Application>(a2).Disable);
                Assert.Contains(Rows.Failed, site.Post("Applications/Update", "Id", Rows.NewId("none"), "Name", "x"));
                var list = site.Get("Applications/GetList?page=1&limit=10");
                Assert.Contains("\"Name\":\"App2b\"", list);
                Assert.Contains(a1, list);
                Assert.Contains(Rows.Ok, site.Post("Applications/Delete", "ids", a1));
                // GetList without page or limit still lists rows, and a1 is gone from it after the
                // delete.
                Assert.DoesNotContain(a1, site.Get("Applications/GetList"));
            }
        }

        [Fact]
        public void DataPermissionsAreListedByUserRoleAndOrgAndResourcesAssignedToRows()
        {
            // userId, roleId and orgId are never stored as rows. The permission relations are
            // keyed only by these strings.
            string type = Rows.NewId("type"), table = Rows.NewId("t"), userId = Rows.NewId("u"), roleId = Rows.NewId("r"), orgId = Rows.NewId("o");
            var row = Rows.NewUser();
            Rows.Save(new Category { Name = "c", TypeId = type }, new Category { Name = "d", TypeId = type });
            using (var site = Site.SignedIn())
            {
                Rows.Pages(site, "DataAuthority/Index", "DataAuthority/UserIndex", "DataAuthority/RoleIndex", "DataAuthority/OrgIndex", "DataAuthority/ResourceIndex", "DataAuthority/Assign");
                Assert.Contains("\"count\":2", site.Get("DataAuthority/Load?TypeId=" + type + "&page=1&limit=10"));
                Assert.Contains("<td>CascadeId</td>", site.Get("DataAuthority/List?tablename=OrgManager"));
                Assert.Contains("<td>最后上报时间</td>", site.Get("DataAuthority/List?tablename=MonitorCenterList"));
                // For AccessuserList, LoadTable redirects to Customer/Load and keeps page, limit
                // and orgId. An empty tablename redirects to the root.
                var redirect = site.Send(HttpMethod.Get, "DataAuthority/LoadTable?tablename=AccessuserList&page=2&limit=5&orgId=o");
                Assert.Equal("/Customer/Load?page=2&limit=5&orgId=o", redirect.Headers.Location.OriginalString);
                Assert.Equal("/", site.Send(HttpMethod.Get, "DataAuthority/LoadTable?tablename=&page=2&limit=5").Headers.Location.OriginalString);

                // Repeating "secIds" posts several values for one key, so one call grants both
                // "view" and "edit".
                site.Post("RelevanceManager/AssignDataAuthority", "type", "UserDataAuthority", "firstId", userId, "tablename", table, "dataId", "d1", "secIds", "view", "secIds", "edit");
                site.Post("RelevanceManager/AssignDataAuthority", "type", "RoleDataAuthority", "firstId", roleId, "tablename", table, "dataId", "d2", "secIds", "delete");
                site.Post("RelevanceManager/AssignDataAuthority", "type", "OrgDataAuthority", "firstId", orgId, "tablename", table, "dataId", "d1", "secIds", "export");
                var forUser = site.Get("DataAuthority/LoadForUser?firstId=" + userId + "&tablename=" + table + "&dataId=d1");
                Assert.Contains("\"view\"", forUser);
                Assert.Contains("\"edit\"", forUser);
                Assert.Contains("\"Result\":[\"delete\"]", site.Get("DataAuthority/LoadForRole?firstId=" + roleId + "&tablename=" + table + "&dataId=d2"));
                Assert.Contains("\"Result\":[\"export\"]", site.Get("DataAuthority/LoadForOrg?firstId=" + orgId + "&tablename=" + table + "&dataId=d1"));
                // Permissions are scoped per dataId: the user's grant on d1 does not reach d2.
                Assert.Contains("\"Result\":[]", site.Get("DataAuthority/LoadForUser?firstId=" + userId + "&tablename=" + table + "&dataId=d2"));

                // "UserManager" maps to the User row, and the tag is stored in its ResourceId.
                Assert.Contains(Rows.Ok, site.Post("DataAuthority/Assign", "tablename", "UserManager", "dataId", row.Id, "tags", "res7"));
                Assert.Equal("res7", Rows.Find<User>(row.Id).ResourceId);
                Assert.Equal("[{\"id\":\"" + row.Id + "\",\"name\":\"res7\"}]", site.Get("DataAuthority/LoadForResource?firstId=" + row.Id + "&tablename=User"));
                Assert.Contains(Rows.Ok, site.Post("DataAuthority/UnAssign", "tablename", "User", "dataId", row.Id, "tag", "res7"));
                // UnAssign clears ResourceId to an empty string, not to null.
                Assert.Equal("", Rows.Find<User>(row.Id).ResourceId);
                Assert.Contains(Rows.Failed, site.Post("DataAuthority/Assign", "tablename", "NoSuchTable", "dataId", row.Id, "tags", "x"));
            }
        }

        [Fact]
        public void FieldsAreAssignedToUsersAndRolesAndMergedForTheSignedInUser()
        {
            string type = Rows.NewId("type"), table = Rows.NewId("t"), roleId = Rows.NewId("r");
            var user = Rows.NewUser();
            Rows.Save(new Category { Name = "c", TypeId = type }, new Role { Id = roleId, Name = roleId },
                new Relevance { Key = "UserRole", FirstId = user.Id, SecondId = roleId });
            using (var site = Site.SignedIn())
            {
                Rows.Pages(site, "Field/Index", "Field/UserIndex", "Field/RoleIndex");
                var assign = site.Get("Field/Assign?tablename=" + table + "&type=UserField&id=" + user.Id);
                Assert.Contains("name=\"firstId\" value=\"" + user.Id + "\"", assign);
                Assert.Contains("name=\"tablename\" value=\"" + table + "\"", assign);
                Assert.Contains("\"count\":1", site.Get("Field/All?TypeId=" + type + "&page=1&limit=10"));
                Assert.Contains("\"count\":1", site.Get("Field/Load?TypeId=" + type + "&page=1&limit=10"));
                // The MonitorCenterList table is reported with 11 fields.
                Assert.Contains("\"count\":11", site.Get("Field/LoadTable?tablename=MonitorCenterList"));
                Assert.Contains("{\"name\":\"CascadeId\"}", site.Get("Field/LoadTable?tablename=Org"));

                // The user and the role both get UnitName. The user alone gets LoginUser, and the
                // role alone gets Address.
                site.Post("RelevanceManager/AssignField", "type", "UserField", "firstId", user.Id, "tablename", table, "secIds", "UnitName", "secIds", "LoginUser");
                site.Post("RelevanceManager/AssignField", "type", "RoleField", "firstId", roleId, "tablename", table, "secIds", "UnitName", "secIds", "Address");
                var forUser = site.Get("Field/LoadForUser?firstId=" + user.Id + "&tablename=" + table);
                Assert.Contains("\"LoginUser\"", forUser);
                // LoadForUser returns only the user's direct fields, so the role's Address is not
                // there.
                Assert.DoesNotContain("Address", forUser);
                Assert.Contains("\"Address\"", site.Get("Field/LoadForRole?firstId=" + roleId + "&tablename=" + table));
                Assert.Contains("\"Result\":[]", site.Get("Field/LoadForUser?firstId=" + user.Id + "&tablename=other"));
            }
            using (var site = Site.SignedIn(user.Account, "pw"))
            {
                // Home/LoadAuthorizedByField answers for the signed-in user and merges the user's
                // and its roles' fields.
                var mine = site.Post("Home/LoadAuthorizedByField", "tablename", table);
                foreach (var field in new[] { "UnitName", "LoginUser", "Address" })
                    Assert.Contains("\"" + field + "\"", mine);
                // UnitName, granted to both the user and the role, appears once: the first and
                // last index are equal.
                Assert.Equal(mine.IndexOf("UnitName"), mine.LastIndexOf("UnitName"));
            }
        }
    }
}
