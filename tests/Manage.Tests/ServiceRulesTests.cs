/*
 * Runs the resource and role services against the database and checks which rows their filters
 * take in: resources of a category and its sub-category, and roles of an org and its sub-orgs.
 * Each test adds rows under fresh names from Rows.NewId and builds the service on one
 * Database.Factory context. Results are read through JObject, so only the serialised field names
 * matter.
 */
using System.Linq;
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using Manage.Model.Models;
using Manage.Service;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Manage.Tests
{
    /// <summary>
    /// Rules of the resource and role services: category filters, counts and saving.
    /// </summary>
    public class ServiceRulesTests
    {
        [Fact]
        public void ResourcesAreLoadedAndCountedByACategoryAndItsSubCategories()
        {
            using (var db = Database.Factory())
            {
                var context = db.Get();
                string name = Rows.NewId("Kind");
                var parent = new Category { Name = name, TypeId = "t" };
                var child = new Category { Name = name + "Sub", TypeId = "t" };
                context.Set<Category>().Add(parent);
                context.Set<Category>().Add(child);
                // One resource per category plus one under "elsewhere"; only the first two belong
                // to the parent, so the expected total is 2.
                foreach (var type in new[] { parent.Id, child.Id, "elsewhere" })
                    context.Set<Resource>().Add(new Resource { Name = name + type, TypeId = type });
                context.SaveChanges();
                var service = new ResourceManagerService(new UnitOfWork(db), new RelevanceRepository(db), new ResourceRepository(db), new CategoryRepository(db), AuthoriseTests.Factory(db));

                var page = JObject.FromObject(service.Load("System", parent.Id, 1, 10));
                Assert.Equal(2, (int)page["total"]);
                // Both sides are sorted, so the page order doesn't matter.
                Assert.Equal(new[] { parent.Id, child.Id }.OrderBy(t => t), page["data"].Select(r => (string)r["TypeId"]).OrderBy(t => t));
                // Asked for the sub-category alone, only its own resource comes back.
                Assert.Single(service.LoadWithAccess("System", "UserResource", "someone", child.Id));
                Assert.Equal(2, service.GetResourceCntInOrg(parent.Id));
                // An id that matches no category gives a total of 0 rather than an error.
                Assert.Equal(0, (int)JObject.FromObject(service.Load("System", Rows.NewId("none"), 1, 10))["total"]);
            }
        }

        [Fact]
        public void RolesOfAnOrgAndItsSubOrgsAreCountedAndADeleteIsSaved()
        {
            var parent = new Org { Name = "p", CascadeId = "." + Rows.NewId("o") + "." };
            // The child's CascadeId extends the parent's, ".X." becoming ".X.1.". The role is tied
            // only to the child, so counting it under the parent shows that sub-orgs are included.
            var child = new Org { Name = "c", CascadeId = parent.CascadeId + "1." };
            var role = new Role { Name = Rows.NewId("role") };
            Rows.Save(parent, child, role, new Relevance { Key = "RoleOrg", FirstId = role.Id, SecondId = child.Id });
            using (var db = Database.Factory())
            {
                var service = new RoleManagerService(new UnitOfWork(db), new RelevanceRepository(db), new OrgRepository(db), new RoleRepository(db), AuthoriseTests.Factory(db));

                var page = JObject.FromObject(service.Load(parent.Id, 1, 10));
                // The role page uses "TotalCount" and "Data" where the resource page uses "total"
                // and "data".
                Assert.Equal(1, (int)page["TotalCount"]);
                Assert.Equal(role.Id, (string)page["Data"].Single()["Id"]);

                service.Delete(role.Id);
            }
            // The context is disposed by now, so this fresh lookup through Rows shows the delete
            // was saved.
            Assert.Null(Rows.Find<Role>(role.Id));
        }
    }
}
