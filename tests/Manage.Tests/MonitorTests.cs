/*
 * Drives the Monitor pages and JSON actions through a Site that never signs in. The first test
 * checks that the pages answer, that the settings come back fixed and that each id maps to a
 * level. The second seeds one unit with two groups under a random tag and reads back its machines,
 * its info and an open count. Monitor replies flag failure in ret, where Home uses result.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Manage.Tests
{
    /// <summary>
    /// The monitor screens (no sign-in) from the database (Islocal False); the group figures are in HomeTests.
    /// </summary>
    public class MonitorTests
    {
        [Fact]
        public void PagesAndSettingsAnswerWithoutSignIn()
        {
            using (var site = new Site())
            {
                foreach (var page in new[] { "Index", "List", "Cloud", "GreenLink", "PowerSystem" })
                    Assert.Contains("</h2>", site.Get("Monitor/" + page));
                // Settings are compared as the exact JSON text.
                Assert.Equal("{\"tableScrollTime\":30,\"sessionScrollTime\":1,\"allRefreshTime\":3000,\"listScrollTime\":3000}", site.Post("Monitor/GetTimeSet"));
                // Ids 0 to 11 must map to levels 0,0,0,0,1,1,1,2,2,2,3,3; for example, 4 gives 1
                // and 10 gives 3.
                var levels = Enumerable.Range(0, 12).Select(i => site.Post("Monitor/GetIsException", "id", i.ToString()));
                Assert.Equal("000011122233", string.Concat(levels));
            }
        }

        [Fact]
        public void MachinesAndUnitOfTheMonitor()
        {
            string tag = "N" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Guid unit;
            int first;
            using (var f = Database.Factory())
            {
                var db = f.Get();
                unit = Units.Unit(db, tag, "河北省", DateTime.Now, 1);
                // Group a gets description desc-a and entries 4 and 1; group b gets one entry, 4.
                first = Units.Group(db, unit, tag + "a", 1, 1, 0, 0, new[] { 4, 1 }, "desc-a");
                Units.Group(db, unit, tag + "b", 1, 0, 0, 0, new[] { 4 });
                db.SaveChanges();
            }
            using (var site = new Site())
            {
                Func<string[], JObject> list = form => JObject.Parse(site.Post("Monitor/GetComputerListData", new[] { "userId", unit.ToString() }.Concat(form).ToArray()));
                var all = list(new[] { "pageSize", "2" });
                // Each machine's Name carries its group's description, and page 1 of size 2 is
                // both of group a's machines.
                Assert.Equal(new[] { "desc-a", "desc-a" }, all["data"].Select(m => (string)m["Name"]));
                Assert.Equal(tag + "b-pc0", (string)list(new[] { "pageSize", "2", "pageIndex", "2" })["data"].Single()["HostedMachineName"]);
                // regState 0 within group a leaves only pc1, the machine entered as 1.
                Assert.Equal(tag + "a-pc1", (string)list(new[] { "groupId", first.ToString(), "regState", "0" })["data"].Single()["HostedMachineName"]);
                // A groupId that is not this unit's gives ret n.
                Assert.Equal("n", (string)list(new[] { "groupId", "1" })["ret"]);
                Assert.Equal("n", (string)JObject.Parse(site.Post("Monitor/GetComputerListData", "userId", Guid.NewGuid().ToString()))["ret"]);

                Assert.Equal(tag, (string)JObject.Parse(site.Post("Monitor/GetSchoolInfo", "AccessUserID", unit.ToString()))["data"]["UnitName"]);
                Assert.Equal("n", (string)JObject.Parse(site.Post("Monitor/GetSchoolInfo", "AccessUserID", "nobody"))["ret"]);
                // Two of the three listed machines have DesktopGroupUid 7, matching uid 7, so the
                // reply is 2; the indexed names bind as a list.
                Assert.Equal("2", site.Post("Monitor/GetOpenNum", "userId", unit.ToString(), "uid", "7",
                    "machineslst[0].AccessUserID", unit.ToString(), "machineslst[0].DesktopGroupUid", "7", "machineslst[1].AccessUserID", unit.ToString(),
                    "machineslst[1].DesktopGroupUid", "7", "machineslst[2].AccessUserID", unit.ToString(), "machineslst[2].DesktopGroupUid", "8"));
            }
        }
    }
}
