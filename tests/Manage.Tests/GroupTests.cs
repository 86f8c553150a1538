/*
 * Checks the Group pages against one unit and two desktop groups that the static constructor makes
 * once per run, all named with a random tag. The tests only read those rows, so they give the same
 * results in any order. Lists and counts are posted as form pairs and read as JSON, while Index
 * and Detail are checked as HTML text.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Manage.Tests
{
    /// <summary>
    /// Desktop groups and their machines (Group) through the running site.
    /// </summary>
    public class GroupTests
    {
        /// <summary>
        /// "G" plus 6 hex digits. Every group and machine name here starts with it, so keyword
        /// queries see only these rows.
        /// </summary>
        static readonly string tag = "G" + Guid.NewGuid().ToString("N").Substring(0, 6);
        static Guid unit;
        static int first, second;

        /// <summary>
        /// Runs once, before the first test touches the static fields, and saves the unit and both
        /// groups in one SaveChanges.
        /// </summary>
        static GroupTests()
        {
            using (var f = Database.Factory())
            {
                var db = f.Get();
                unit = Units.Unit(db, tag + "-unit", "北京市", DateTime.Now, 5);
                first = Units.Group(db, unit, tag + "a", 2, 1, 1, 0, new[] { 4, 4, 1 }, "desc-a");
                second = Units.Group(db, unit, tag + "b", 1, 0, 0, 0, new[] { 4 });
                db.SaveChanges();
            }
        }

        [Fact]
        public void IndexListsGroupsWithTheirCountsAndPages()
        {
            using (var site = Site.SignedIn())
            {
                var page = site.Get("Group/Index?keyword=" + tag);
                Assert.Contains(tag + "-unit", page);
                Assert.Contains(">" + tag + "a<", page);
                Assert.Contains(">" + tag + "b<", page);
                Assert.Contains("<td>2</td><td>1</td>", page); // first: 2 registered, 1 not

                page = site.Get("Group/Index?keyword=" + tag + "&pageSize=1&page=2");
                // Splitting on the detail link gives n+1 parts for n links. Page 2 of size 1 holds
                // exactly one group, and the pager links back to page 1.
                Assert.Equal(1, page.Split(new[] { "/Group/Detail?id=" }, StringSplitOptions.None).Length - 1);
                Assert.Contains("page=1", page);

                // The search box echoes the keyword, so that value is cut out before checking that
                // no tagged row is shown.
                Assert.DoesNotContain(tag, site.Get("Group/Index?keyword=" + tag + "zz").Replace("value=\"" + tag + "zz\"", ""));
            }
        }

        [Fact]
        public void MachinesOfAGroupByStateAndKeywordAndTheirCount()
        {
            using (var site = Site.SignedIn())
            {
                Assert.Contains("value=\"" + first + "\"", site.Get("Group/ComputerList?groupId=" + first + "&userId=" + unit));

                // Both helpers put the group id first (list also adds the unit id) and then append
                // the extra pairs.
                Func<string[], JObject> list = f => JObject.Parse(site.Post("Group/SelectList", new[] { "groupId", first.ToString(), "userId", unit.ToString() }.Concat(f).ToArray()));
                Func<string[], int> count = f => (int)JObject.Parse(site.Post("Group/SelectCount", new[] { "groupId", first.ToString() }.Concat(f).ToArray()))["total"];

                var all = list(new[] { "orderName", "desc" });
                Assert.Equal("y", (string)all["ret"]);
                // Machine names end in pc0 to pc2; descending order gives pc2, pc1, pc0.
                Assert.Equal(new[] { tag + "a-pc2", tag + "a-pc1", tag + "a-pc0" }, all["result"].Select(m => (string)m["HostedMachineName"]));
                Assert.All(all["result"], m => Assert.Equal("desc-a", (string)m["Name"]));
                Assert.Equal(3, count(new string[0]));
                // Page 2 of size 1 in descending order holds the middle machine, pc1.
                Assert.Equal(tag + "a-pc1", (string)list(new[] { "orderName", "desc", "pageIndex", "2", "pageSize", "1" })["result"].Single()["HostedMachineName"]);

                // regState 1 matches the two registered machines; regState 0 matches pc2 alone.
                Assert.Equal(2, list(new[] { "regState", "1" })["result"].Count());
                Assert.Equal(2, count(new[] { "regState", "1" }));
                Assert.Equal(tag + "a-pc2", (string)list(new[] { "regState", "0" })["result"].Single()["HostedMachineName"]);
                Assert.Equal(1, count(new[] { "regState", "0" }));
                Assert.Equal(1, list(new[] { "keyword", "pc1" })["result"].Count());
                Assert.Equal(1, count(new[] { "keyword", "pc1" }));
                Assert.Equal(new[] { "u1", "u2", "u3" }, list(new[] { "orderUserName", "asc" })["result"].Select(m => (string)m["_SessionUserName"]));

                Assert.Equal("n", (string)list(new[] { "keyword", "nothing" })["ret"]);
                // A unit id that doesn't own the group gives "n", so the list checks the group and
                // unit as a pair.
                Assert.Equal("n", (string)JObject.Parse(site.Post("Group/SelectList", "groupId", first.ToString(), "userId", Guid.NewGuid().ToString()))["ret"]);
            }
        }

        [Fact]
        public void DetailCountsAGroupsMachinesAndDescInfoShowsItsDescription()
        {
            using (var site = Site.SignedIn())
            {
                var page = site.Get("Group/Detail?id=" + first);
                Assert.Contains(tag + "a", page);
                // Three machines in the first group, and a 2 / 1 split both overall and after the
                // power-on heading.
                Assert.Contains("<td>3</td>", page);
                Assert.Contains("<td>2 / 1</td>", page);
                Assert.Contains("<td>2 / 1</td>", page.Substring(page.IndexOf("开机")));
                // Group 1 isn't one of these groups, but its page still renders a 0 cell.
                Assert.Contains("<td>0</td>", site.Get("Group/Detail?id=1"));

                // DescInfo shows the second group's description only for its own unit.
                Assert.Contains("d2-" + tag + "b", site.Get("Group/DescInfo?groupId=" + second + "&userId=" + unit));
                Assert.DoesNotContain("d2-", site.Get("Group/DescInfo?groupId=" + second + "&userId=" + Guid.NewGuid()));
            }
        }
    }
}
