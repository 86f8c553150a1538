using System;
using System.Data.SqlClient;
using System.Linq;
using Manage.Core;
using Manage.Core.Common;
using Manage.Data;
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using Manage.Model.Models;
using Xunit;

namespace Manage.Tests
{
    /// <summary>
    /// Rules of the data layer that every job rests on: the schema UpdateDb leaves and the unit delete.
    /// </summary>
    public class DataRulesTests
    {
        private static object Scalar(string sql)
        {
            using (var conn = new SqlConnection(HelperSQL.ConnectionString))
            using (var cmd = new SqlCommand(sql, conn))
            {
                conn.Open();
                return cmd.ExecuteScalar();
            }
        }

        [Fact]
        public void TheInitializerSeedsOnceAndASecondUpdateChangesNothing()
        {
            using (var factory = Database.Factory()) factory.Get();
            var navigation = Scalar("select count(*) from Navigation");

            UpdateDb.Update(HelperSQL.ConnectionString);

            Assert.Equal(UpdateDb.Version, (decimal)Scalar("select top 1 Version from SiteInfo"));
            Assert.Equal(1, (int)Scalar("select count(*) from SiteInfo"));
            Assert.Equal(1, (int)Scalar("select count(*) from Manager where Username = N'admin'"));
            Assert.Equal(1, (int)Scalar("select count(*) from ManagerRole where IsSys = 1"));
            Assert.Equal(navigation, Scalar("select count(*) from Navigation"));
            Assert.Equal("/Home/Main", Scalar("select LinkUrl from Navigation where Id = 1"));
            Assert.Equal(7, (int)Scalar("select count(*) from Module m join Module p on m.ParentId = p.Id where p.Name = N'权限管理'"));
        }

        [Fact]
        public void DeletingUnitsWithAMalformedIdDeletesNothing()
        {
            var unit = Guid.NewGuid();
            using (var factory = Database.Factory())
            {
                var context = factory.Get();
                context.Set<XenServerState>().Add(new XenServerState { uuid = Guid.NewGuid(), AccessUserID = unit, IP = "10.0.0.1" });
                context.SaveChanges();
                var repository = new AccessuserRepository(factory, context);

                Assert.Throws<FormatException>(() => repository.DeleteRelationRecord(unit + ",not-a-guid"));
                Assert.Equal(1, (int)Scalar("select count(*) from XenServerState where AccessUserID = '" + unit + "'"));

                Assert.True(repository.DeleteRelationRecord(unit.ToString()));
                Assert.Equal(0, (int)Scalar("select count(*) from XenServerState where AccessUserID = '" + unit + "'"));
            }
        }
    }
}
