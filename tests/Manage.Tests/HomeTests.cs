/*
 * Seeds six units under a random tag in the static constructor. The tests then drive the signed-in
 * site's Home pages and JSON actions and check that list filters, counts, paging, ordering,
 * per-user visibility, group and machine lists and map statistics agree with those rows. Every
 * lookup passes the tag as keyword or matches names by it, so rows left by other runs do not
 * change the results. The static fields hold the seeded ids that the tests post back. The map test
 * seeds its own rows under a second tag and compares figures before and after, because the totals
 * it reads span the whole table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Manage.Data.Repository;
using Manage.Model.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Manage.Tests
{
    /// <summary>Unit monitoring and statistics (Home) through the running site.</summary>
    public class HomeTests
    {
        /// <summary>
        /// A fresh seven-character tag per run keeps these unit names apart from earlier runs, and
        /// Names relies on that length.
        /// </summary>
        static readonly string tag = "H" + Guid.NewGuid().ToString("N").Substring(0, 6);
        static readonly string account = tag + "user";
        /// <summary>
        /// Id of the seeded User row. Unit a names it as TechnicalPersonId, and the Relevance row
        /// hides unit b from it.
        /// </summary>
        static readonly string user = Guid.NewGuid().ToString();
        /// <summary>
        /// Ids of units a, b, c and f, kept for the posts below. group1 is the id returned for unit
        /// a's first group and is used as groupId in the machine lists.
        /// </summary>
        static Guid online, offline, normal, level3;
        static int group1;

        /// <summary>
        /// Runs once before any test here. All rows go in through one context, with a single
        /// SaveChanges at the end.
        /// </summary>
        static HomeTests()
        {
            using (var f = Database.Factory())
            {
                var db = f.Get();
                // One resource id shared by units b, c and e and by the ResourceItem row that
                // lists the user's account; this is how c reaches the user.
                string resource = Guid.NewGuid().ToString();
                // a: the user's by TechnicalPersonId; b: offline, hidden from the user by Relevance; c: the user's by ResourceItem; d, e (by ResourceItem), f: not active
                online = Units.Unit(db, tag + "-a", "河北省", DateTime.Now, 10, tech: user);
                offline = Units.Unit(db, tag + "-b", "河北省", DateTime.Now.AddHours(-1), 5, resource: resource);
                normal = Units.Unit(db, tag + "-c", "山西省", DateTime.Now, 2, resource: resource);
                Units.Unit(db, tag + "-d", "河北省", DateTime.Now, 20, actived: false);
                Units.Unit(db, tag + "-e", "山西省", DateTime.Now, 20, resource: resource, actived: false);
                level3 = Units.Unit(db, tag + "-f", "香港", DateTime.Now, 1, actived: false);
                Units.Group(db, level3, tag + "g4", 1, 0, 0, 3, new[] { 4 });
                group1 = Units.Group(db, online, tag + "g1", 2, 1, 1, 5, new[] { 4, 4, 1 });
                Units.Group(db, online, tag + "g2", 1, 0, 0, 0, new[] { 4 });
                Units.Group(db, normal, tag + "g3", 1, 0, 0, 1, new[] { 1 });
                // Two server rows for unit a; only the first has isAgent set, and GroupList is
                // expected to show its IP.
                db.Set<XenServerState>().Add(new XenServerState { uuid = Guid.NewGuid(), AccessUserID = online, IP = "10.1.0.1", isAgent = true });
                db.Set<XenServerState>().Add(new XenServerState { uuid = Guid.NewGuid(), AccessUserID = online, IP = "10.1.0.2" });
                db.Set<User>().Add(new User { Id = user, Account = account, Password = "pw", Name = account, BizCode = "x", CreateTime = DateTime.Now });
                db.Set<ResourceItem>().Add(new ResourceItem { ResourceId = resource, Authoritys = "visible", Users = account, CreateTime = DateTime.Now });
                // Relevance under MonitorCenterList with SecondId hide and DataId unit b, so b
                // drops out of this user's lists even though the shared resource would include it.
                db.Set<Relevance>().Add(new Relevance { Description = "MonitorCenterList", Key = "UserDataAuthority", FirstId = user, SecondId = "hide", DataId = offline.ToString(), OperateTime = DateTime.Now });
                db.SaveChanges();
            }
        }

        static JObject Json(string text) { return JObject.Parse(text); }

        /// <summary>
        /// Turns a list reply into short names: with tag H1a2b3c, the name H1a2b3c-a becomes a by
        /// cutting tag.Length + 1 characters. A reply without data gives an empty array, so the
        /// joined string is empty.
        /// </summary>
        static string[] Names(JObject list)
        {
            return list["data"] == null ? new string[0] : list["data"].Select(u => ((string)u["UnitName"]).Substring(tag.Length + 1)).ToArray();
        }

        [Fact]
        public void UnitListFiltersAndCountsAgree()
        {
            using (var site = Site.SignedIn())
            {
                // Both pages must render; the markers are a form field and the form action that
                // the list page posts to.
                Assert.Contains("name=\"havesession\"", site.Get("Home/Main"));
                Assert.Contains("action=\"/Home/SelectList\"", site.Get("Home/UnitList"));
                // Each key is a query fragment added after the keyword, and each value is the
                // short names expected in default order. For example, only a and b match
                // concurrency=3, and 香港 yields nothing because its only unit, f, is inactive.
                var cases = new Dictionary<string, string>
                {
                    { "", "a b c" }, { "shcoolstatus=1", "a c" }, { "shcoolstatus=2", "b" }, { "shcoolstatus=1,2", "a b c" }, { "shcoolstatus=2,3", "b" },
                    { "concurrency=3", "a b" }, { "nodesktop=1", "a c" }, { "shutdown=0", "a b c" }, { "norigster=1", "a" }, { "havesession=1", "a" },
                    { "haveException=1", "a b" }, { "province=山西省", "c" }, { "province=河北省&shcoolstatus=1,2&concurrency=6", "a" }, { "province=香港", "" },
                };
                foreach (var c in cases)
                {
                    // Builds the flat name, value array that Post takes: keyword=T&province=山西省
                    // splits on & and then on the first =, giving keyword, T, province, 山西省. The
                    // limit of 2 keeps any further = inside the value.
                    var form = ("keyword=" + tag + "&" + c.Key).Split('&').SelectMany(p => p.Split(new[] { '=' }, 2)).ToArray();
                    var list = Json(site.Post("Home/SelectList", form));
                    Assert.Equal(c.Value, string.Join(" ", Names(list)));
                    // result is n exactly when no row matched, and y otherwise.
                    Assert.Equal(c.Value == "" ? "n" : "y", (string)list["result"]);
                    // SelectCount must report the same number as the list returned for the same
                    // form.
                    Assert.Equal(Names(list).Length, (int)Json(site.Post("Home/SelectCount", form))["data"]);
                }
                // Three units match the tag, so with two per page the second page holds only the
                // third, c.
                Assert.Equal(new[] { "c" }, Names(Json(site.Post("Home/SelectList", "keyword", tag, "pageSize", "2", "pageIndex", "2"))));
            }
        }

        [Fact]
        public void UnitListOrdersByEachField()
        {
            using (var site = Site.SignedIn())
                foreach (var f in "Name ConcurrencyNum DesktopNum OpenNum RegisterNum NotRegisterNum CloseNum SessionNum LastActivityTime OnlineState IsException".Split(' '))
                    foreach (var mode in new[] { "asc", "desc" })
                    {
                        // Reads the sorted field as strings padded to 30 characters so that an
                        // ordinal compare ranks numbers by value: 5 padded sorts before 10 padded
                        // because a space precedes digits.
                        var values = Json(site.Post("Home/SelectList", "keyword", tag, "order" + f, mode))["data"].Select(u => ((string)u[f == "Name" ? "UnitName" : f]).PadLeft(30)).ToList();
                        var sorted = values.OrderBy(v => v, StringComparer.Ordinal).ToList();
                        // Descending mode expects the exact reverse of the stable ascending order,
                        // ties included.
                        if (mode == "desc") sorted.Reverse();
                        // Only the three active units a, b and c appear under the tag.
                        Assert.Equal(3, values.Count);
                        Assert.Equal(sorted, values);
                    }
        }

        [Fact]
        public void AUserSeesOnlyTheUnitsItsResourcesAndRelevanceAllow()
        {
            // Signs in as the seeded user, so visibility comes from TechnicalPersonId, the shared
            // ResourceItem and the hide Relevance.
            using (var site = Site.SignedIn(account, "pw"))
            {
                foreach (var filter in new[] { new string[0], new[] { "shcoolstatus", "1,2" }, new[] { "havesession", "1" } })
                {
                    var form = new[] { "keyword", tag, "orderName", "desc" }.Concat(filter).ToArray();
                    var names = Names(Json(site.Post("Home/SelectList", form)));
                    // Descending by name gives c then a; b never appears, and of the two only a
                    // matches havesession=1.
                    Assert.Equal(filter.Length == 0 || filter[0] == "shcoolstatus" ? new[] { "c", "a" } : new[] { "a" }, names);
                    Assert.Equal(names.Length, (int)Json(site.Post("Home/SelectCount", form))["data"]);
                }
                // shcoolstatus=2 matches only b, which is hidden from this user, so the list
                // reports n.
                Assert.Equal("n", (string)Json(site.Post("Home/SelectList", "keyword", tag, "shcoolstatus", "2"))["result"]);
                // The province list for 山西省 keeps only c among the tagged units; e, the other
                // tagged unit there, is inactive.
                Assert.Equal(new[] { tag + "-c" }, JArray.Parse(site.Post("Home/GetAllDataByProvince", "province", "山西省")).Select(u => (string)u["name"]).Where(n => n.StartsWith(tag)));
            }
            using (var f = Database.Factory())
            {
                // Calls the repository directly, outside the site, with the user's account and id,
                // and expects the same single row c for keyword tag-c.
                var rows = new AccessuserRepository(f, f.Get()).StatisticsListForRowControl(1, 10, tag + "-c", account, user, new string[0], new string[0], "", "");
                Assert.Equal(new[] { tag + "-c" }, rows.Select(u => u.UnitName));
            }
        }

        [Fact]
        public void LoadGroupListAndTheMachinesOfAUnit()
        {
            using (var site = Site.SignedIn())
            {
                // A limit far above the table size puts every unit on one page, so count must
                // equal the rows returned.
                var load = Json(site.Get("Home/Load?page=1&limit=100000"));
                Assert.Equal((int)load["count"], load["data"].Count());
                Assert.Equal("离线", (string)load["data"].Single(u => (string)u["UnitName"] == tag + "-b")["OnlineState"]);
                Assert.Equal("是", (string)load["data"].Single(u => (string)u["UnitName"] == tag + "-a")["IsException"]);

                // Unit a has two groups; one per page puts g2 alone on page 2, while the footer
                // still counts both.
                var page = site.Get("Home/GroupList?userId=" + online + "&pageSize=1&page=2");
                Assert.Contains(">" + tag + "g2<", page);
                Assert.DoesNotContain(">" + tag + "g1<", page);
                Assert.Contains("共2条记录", page);
                // The isAgent server row's IP appears on the page.
                Assert.Contains("<td>10.1.0.1</td>", page);
                Assert.DoesNotContain("g1<", site.Get("Home/GroupList?userId=" + online + "&keyword=g2"));
                // An unknown userId lists no server rows.
                Assert.DoesNotContain("<td>10.", site.Get("Home/GroupList?userId=nobody"));

                // Unit a's groups come back g1 then g2; unit b has none, which gives n.
                Assert.Equal(new[] { tag + "g1", tag + "g2" }, Json(site.Post("Home/GetDropDownBySchool", "userId", online.ToString()))["data"].Select(g => (string)g["Name"]));
                Assert.Equal("n", (string)Json(site.Post("Home/GetDropDownBySchool", "userId", offline.ToString()))["result"]);

                // Unit a is expected to hold four machines, g1's three then g2's one, so page 2 of
                // size 3 holds only g2-pc0.
                var all = Json(site.Post("Home/GetComputerListData", "userId", online.ToString(), "pageSize", "3", "pageIndex", "2"));
                Assert.Equal(tag + "g2-pc0", (string)all["data"].Single()["HostedMachineName"]);
                // Within g1, regState 1 is expected to give pc0 and pc1, the two machines entered
                // as 4, and orderName desc lists pc1 first.
                var registered = Json(site.Post("Home/GetComputerListData", "userId", online.ToString(), "groupId", group1.ToString(), "regState", "1", "orderName", "desc"));
                Assert.Equal(new[] { tag + "g1-pc1", tag + "g1-pc0" }, registered["data"].Select(m => (string)m["HostedMachineName"]));
                Assert.Equal("n", (string)Json(site.Post("Home/GetComputerListData", "userId", offline.ToString()))["result"]);

                // Power data needs a groupId: with one it returns the group's description, and
                // without it the reply is n.
                var power = Json(site.Post("Home/GetComputerListPowerData", "userId", online.ToString(), "groupId", group1.ToString()));
                Assert.Equal("d1-" + tag + "g1", (string)power["description"]);
                Assert.Equal("n", (string)Json(site.Post("Home/GetComputerListPowerData", "userId", online.ToString()))["result"]);
            }
        }

        [Fact]
        public void AUnitsGroupServerAndSessionFigures()
        {
            using (var site = Site.SignedIn())
            {
                Assert.Contains("name=\"AccessUserID\"", site.Get("Home/ProvinceMonitor"));
                Assert.Equal(tag + "-a", (string)Json(site.Post("Home/GetSchoolInfo", "AccessUserID", online.ToString()))["data"]["UnitName"]);
                Assert.Equal("n", (string)Json(site.Post("Home/GetSchoolInfo", "AccessUserID", "nobody"))["result"]);
                // The same figures must come from Home while signed in and from Monitor through a
                // new Site with no sign-in.
                foreach (var root in new[] { "Home/", "Monitor/" })
                    using (var s = root == "Home/" ? site : new Site())
                    {
                        Func<string, string, JToken> post = (a, id) => JToken.Parse(s.Post(root + a, "AccessUserID", id));
                        // Compared as compact JSON, so the numbers must be strings. The 4 desktops
                        // are g1's three plus g2's one, and the single unregistered one is g1's
                        // entry 1.
                        Assert.Equal("{\"DesktopNum\":\"4\",\"NotRegisterNum\":\"1\"}", post("GetdesktopGroupStatics", online.ToString()).ToString(Newtonsoft.Json.Formatting.None));
                        Assert.Equal("{\"NormalNumber\":\"2\",\"ExceptionNumber\":\"1\"}", post("GetXenServerStatics", online.ToString()).ToString(Newtonsoft.Json.Formatting.None));
                        // Unit a counts one session; an unknown unit gets 0 rather than an error.
                        Assert.Equal("1", (string)post("GetSessionNumCount", online.ToString())["SessionNumber"]);
                        Assert.Equal("0", (string)post("GetSessionNumCount", Guid.NewGuid().ToString())["SessionNumber"]);
                        var groups = post("GetdesktopGroupList", online.ToString());
                        // Unit a's groups come back g1 then g2 with these labels, and g1 lists 3
                        // desktops.
                        Assert.Equal(new[] { "轻微异常", "正常" }, groups.Select(g => (string)g["IsException"]));
                        Assert.Equal("3", (string)groups[0]["DesktopNum"]);
                        // Unit c's single group and the one under inactive unit f are both
                        // labelled 正常.
                        Assert.Equal("正常", (string)post("GetdesktopGroupList", normal.ToString())[0]["IsException"]);
                        Assert.Equal("正常", (string)post("GetdesktopGroupList", level3.ToString())[0]["IsException"]);
                    }
            }
        }

        [Fact]
        public void StatisticsForTheMapCountUnitsByProvinceAndLevel()
        {
            const string province = "澳门";
            using (var site = Site.SignedIn())
            {
                Func<JObject> level = () => Json(site.Get("Home/GetProjectTotalByLevel"));
                Func<JObject> area = () => Json(site.Get("Home/GetStaticsByArea?area=" + Uri.EscapeDataString(province)));
                Func<string> map = () => JToken.Parse(site.Get("Home/GetExceptionDataAll?area=" + Uri.EscapeDataString(province))).ToString();
                // Totals are read before seeding and again after, so only the change is asserted
                // and rows already in the table do not matter.
                JObject level0 = level(), area0 = area();
                // Second tag for this test's own units, which leave the class's shared seed
                // untouched.
                string t = "M" + Guid.NewGuid().ToString("N").Substring(0, 6);
                using (var f = Database.Factory())
                {
                    var db = f.Get();
                    var slight = Units.Unit(db, t + "-slight", province, DateTime.Now, 1);
                    var medium = Units.Unit(db, t + "-medium", province, DateTime.Now, 1);
                    // Last activity two hours back; this unit is expected at the 严重异常 level below.
                    Units.Unit(db, t + "-off", province, DateTime.Now.AddHours(-2), 1);
                    Units.Group(db, slight, t + "s", 1, 0, 0, 6, new[] { 4 });
                    Units.Group(db, medium, t + "m1", 1, 1, 0, 7, new[] { 4, 1 });
                    // An empty group under medium, with zero figures and no machine entries.
                    Units.Group(db, medium, t + "m2", 0, 0, 0, 0, new int[0]);
                    db.Set<XenServerState>().Add(new XenServerState { uuid = Guid.NewGuid(), AccessUserID = medium, IP = "10.2.0.1" });
                    db.SaveChanges();
                }
                JObject level1 = level(), area1 = area();
                // The project total grows by the three units, and each of the slight, medium and
                // bad levels grows by one.
                foreach (var k in new[] { "ProjectTotalNumber", "SlightNumber", "MediumNumber", "BADNumber" })
                    Assert.Equal(k == "ProjectTotalNumber" ? 3 : 1, (int)level1[k] - (int)level0[k]);
                var delta = new[] { "SchoolNumber", "HostNumber", "SceneNumber", "TerminalNumber" }.Select(k => (int)area1[k] - (int)area0[k]);
                // Expected growth is three units and one server row, then three each for the scene
                // and terminal figures.
                Assert.Equal(new[] { 3, 1, 3, 3 }, delta);

                var count = (int)Json(site.Post("Home/SelectCount", "province", province))["data"];
                var exceptions = (int)Json(site.Post("Home/SelectCount", "province", province, "haveException", "1"))["data"];
                // Map entries start name:'澳门',value:[100,count,exceptions, where count and
                // exceptions come from SelectCount, so both map endpoints must agree with it.
                var figures = "name:'" + province + "',value:[100," + count + "," + exceptions + ",";
                Assert.Contains(figures, map());
                Assert.Contains(figures, site.Get("Home/GetExceptionDataAllbyProvince?province=" + Uri.EscapeDataString(province)));
                Assert.StartsWith("{name:'x\\u0027y',", site.Get("Home/GetExceptionDataAllbyProvince?province=x%27y"));

                // Each text line gives province, unit name, machine count, a not-ready count where
                // there is one, and level.
                var list = JToken.Parse(site.Get("Home/GetExceptionData")).ToString();
                Assert.Contains(province + " " + t + "-slight 1台机器 轻微异常", list);
                Assert.Contains(province + " " + t + "-medium 2台机器 1个未就绪 中等异常", list);
                Assert.Contains(province + " " + t + "-off 0台机器 严重异常", list);
                var units = JArray.Parse(site.Post("Home/GetAllDataByProvince", "province", province)).Where(u => ((string)u["name"]).StartsWith(t)).ToList();
                Assert.Equal(3, units.Count);
                // All three new units carry IsException 1 in the province list.
                Assert.All(units, u => Assert.Equal("1", (string)u["IsException"]));

                Assert.Equal("violet", (string)Json(site.Post("Home/GetColorAndTimeSet"))["mapExceptionColor"]);
                // The server time, parsed with the invariant culture, must lie within five minutes
                // of local time on either side, since Duration drops the sign.
                Assert.True(DateTime.Now.Subtract(DateTime.Parse(site.Post("Home/GetServerTime"), System.Globalization.CultureInfo.InvariantCulture)).Duration() < TimeSpan.FromMinutes(5));
                Assert.Contains("action=\"/Home/GetStaticsByArea\"", site.Get("Home/NewMain"));
            }
        }
    }
}
