/*
 * Checks the data layer directly, without the site: the upgrade run by UpdateDb and the repository
 * call that deletes a unit's tied rows. Raw values come through Scalar on a new SqlConnection
 * outside the EF context, so they show only what was committed. The upgrade tests first open and
 * dispose a context, then run UpdateDb on the same connection string.
 */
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
        /// <summary>
        /// Runs one statement on its own connection and returns the first column of the first row,
        /// or null when there is none. It also runs the DDL and updates below, whose result is
        /// ignored.
        /// </summary>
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
            // Opening a context before counting means any seeding on first use has already run, so
            // the later Navigation count compares like with like.
            using (var factory = Database.Factory()) factory.Get();
            var navigation = Scalar("select count(*) from Navigation");

            // A further run must leave one SiteInfo row at the current version, one admin, one
            // system role and an unchanged Navigation count.
            UpdateDb.Update(HelperSQL.ConnectionString);

            Assert.Equal(UpdateDb.Version, (decimal)Scalar("select top 1 Version from SiteInfo"));
            Assert.Equal(1, (int)Scalar("select count(*) from SiteInfo"));
            Assert.Equal(1, (int)Scalar("select count(*) from Manager where Username = N'admin'"));
            Assert.Equal(1, (int)Scalar("select count(*) from ManagerRole where IsSys = 1"));
            Assert.Equal(navigation, Scalar("select count(*) from Navigation"));
            Assert.Equal("/Home/Main", Scalar("select LinkUrl from Navigation where Id = 1"));
            Assert.Equal(8, (int)Scalar("select count(*) from Module m join Module p on m.ParentId = p.Id where p.Name = N'权限管理'"));
        }

        [Fact]
        public void AFailedUpgradeKeepsTheOldVersionAndTheNextRunDoesEveryStep()
        {
            using (var factory = Database.Factory()) factory.Get();
            // Sets an older version and drops a table the upgrade alters, so the next run fails
            // partway.
            Scalar("update SiteInfo set Version = 1.2");
            Scalar("DROP TABLE MonitorRule");
            try
            {
                // The failed run must not record the new version, which makes the next run do
                // every step again.
                Assert.ThrowsAny<SqlException>(() => UpdateDb.Update(HelperSQL.ConnectionString));
                Assert.Equal(1.2m, (decimal)Scalar("select top 1 Version from SiteInfo"));
            }
            finally
            {
                // The table as the model creates it, without the columns UpdateDb adds.
                Scalar("CREATE TABLE [dbo].[MonitorRule]([Id] [varchar](50) NOT NULL,[Name] [nvarchar](100) NULL,[DBCheckPer] [int] NOT NULL,[DBCheckDelay] [int] NOT NULL," +
                    "[DM0Used] [int] NOT NULL,[VMRigisterChaYi] [int] NOT NULL,[VMBad] [int] NOT NULL,[VMMedium] [int] NOT NULL,[VMSlight] [int] NOT NULL," +
                    "[VMEmailBad] [bit] NOT NULL,[VMEmailMedium] [bit] NOT NULL,[VMEmailSlight] [bit] NOT NULL,CONSTRAINT [PK_dbo.MonitorRule] PRIMARY KEY ([Id]))");
            }

            // With the bare table back, the rerun must add the missing columns, checked here by
            // DesktopTime, and then record the current version.
            UpdateDb.Update(HelperSQL.ConnectionString);

            Assert.Equal(UpdateDb.Version, (decimal)Scalar("select top 1 Version from SiteInfo"));
            Assert.Equal(1, (int)Scalar("select count(*) from syscolumns where id=object_id('MonitorRule') and name='DesktopTime'"));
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

                // A malformed id in the list throws FormatException before anything is deleted, so
                // the unit's row stays.
                Assert.Throws<FormatException>(() => repository.DeleteRelationRecord(unit + ",not-a-guid"));
                Assert.Equal(1, (int)Scalar("select count(*) from XenServerState where AccessUserID = '" + unit + "'"));

                Assert.True(repository.DeleteRelationRecord(unit.ToString()));
                Assert.Equal(0, (int)Scalar("select count(*) from XenServerState where AccessUserID = '" + unit + "'"));
            }
        }
    }
}
