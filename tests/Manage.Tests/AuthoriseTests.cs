/*
 * Builds an AuthoriseFactory over repositories that all share one IDatabaseFactory. Rows the test
 * adds through db.Get() are therefore what the factory reads. Create takes an account name. For
 * "System" it yields a service that lists every module, for an unknown account it throws, and for
 * a user it joins the user's own relations with those of its roles.
 */
using System;
using System.Linq;
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using Manage.Model.Models;
using Manage.Service;
using Xunit;

namespace Manage.Tests
{
    /// <summary>
    /// What the sign-in hands to every page: the modules, roles and orgs a login may use.
    /// </summary>
    public class AuthoriseTests
    {
        internal static AuthoriseFactory Factory(IDatabaseFactory db)
        {
            // All seven repositories take the same db, so they see the unsaved and saved rows of
            // this one context.
            return new AuthoriseFactory(new UserRepository(db), new RelevanceRepository(db), new OrgRepository(db),
                new ResourceRepository(db), new ModuleElementRepository(db), new ModuleRepository(db), new RoleRepository(db));
        }

        [Fact]
        public void SystemSeesEveryModuleAndAnUnknownAccountIsRefused()
        {
            using (var db = Database.Factory())
            {
                var context = db.Get();
                // A uniquely named module is added so the table count includes a row made by this
                // test.
                context.Set<Module>().Add(new Module { Name = "sys-" + Guid.NewGuid(), Url = "/Sys/Index", CascadeId = ".0.", SortNo = 1 });
                context.SaveChanges();

                var service = Factory(db).Create("System");

                Assert.IsType<AuthoriseSystemService>(service);
                Assert.Equal(context.Set<Module>().Count(), service.GetModules().Count);
                // Assert.Throws needs the exact type, so Create must throw Exception itself, not a
                // subclass.
                Assert.Throws<Exception>(() => Factory(db).Create("nobody-" + Guid.NewGuid()));
            }
        }

        [Fact]
        public void AUserGetsItsOwnAndItsRolesRelationsWithModulesBySortNo()
        {
            using (var db = Database.Factory())
            {
                var context = db.Get();
                var user = new User { Account = "u-" + Guid.NewGuid(), Name = "u" };
                var role = new Role { Name = "r" };
                var other = new Role { Name = "other" };
                // SortNo is 2 for own, 1 for viaRole and 0 for notMine. A leaked notMine would
                // therefore sort first and break the expected order.
                var own = new Module { Name = "own", Url = "/Own/Index", CascadeId = ".0.", SortNo = 2 };
                var viaRole = new Module { Name = "via role", Url = "/Via/Index", CascadeId = ".0.", SortNo = 1 };
                var notMine = new Module { Name = "not mine", Url = "/Not/Index", CascadeId = ".0.", SortNo = 0 };
                var org = new Org { Name = "o", CascadeId = ".0." };
                context.Set<User>().Add(user);
                context.Set<Role>().Add(role);
                context.Set<Role>().Add(other);
                context.Set<Module>().Add(own);
                context.Set<Module>().Add(viaRole);
                context.Set<Module>().Add(notMine);
                context.Set<Org>().Add(org);
                context.Set<Relevance>().Add(new Relevance { Key = "UserRole", FirstId = user.Id, SecondId = role.Id });
                context.Set<Relevance>().Add(new Relevance { Key = "UserModule", FirstId = user.Id, SecondId = own.Id });
                context.Set<Relevance>().Add(new Relevance { Key = "RoleModule", FirstId = role.Id, SecondId = viaRole.Id });
                // notMine reaches only a role the user does not hold, so it must stay out of the
                // user's modules.
                context.Set<Relevance>().Add(new Relevance { Key = "RoleModule", FirstId = other.Id, SecondId = notMine.Id });
                context.Set<Relevance>().Add(new Relevance { Key = "RoleOrg", FirstId = role.Id, SecondId = org.Id });
                context.SaveChanges();

                var service = Factory(db).Create(user.Account);

                // Own and role modules merge and sort by SortNo: viaRole (1) comes before own (2).
                Assert.Equal(new[] { viaRole.Id, own.Id }, service.GetModules().Select(m => m.Id).ToArray());
                Assert.Equal(new[] { role.Id }, service.GetRoles().Select(r => r.Id).ToArray());
                // The org comes only through RoleOrg on the user's role.
                Assert.Equal(new[] { org.Id }, service.GetOrgs().Select(o => o.Id).ToArray());
            }
        }
    }
}
