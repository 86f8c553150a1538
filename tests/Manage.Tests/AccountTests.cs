using System;
using System.Net;
using System.Net.Http;
using Manage.Model.Models;
using Xunit;

namespace Manage.Tests
{
    /// <summary>
    /// Sign-in, the main frame and sign-out through the running site.
    /// </summary>
    public class AccountTests
    {
        [Fact]
        public void SystemSignsInWithTheConfiguredPasswordAndSeesItsMenu()
        {
            var name = "menu-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var db = Database.Factory())
            {
                db.Get().Set<Module>().Add(new Module { Name = name, Url = "/ManagerLog/Index", CascadeId = ".0.", SortNo = 1 });
                db.Get().SaveChanges();
            }
            using (var site = new Site())
            {
                Assert.Contains("name=\"Password\"", site.Get("Account/Login"));
                Assert.Contains("密码错误", site.Post("Account/Login", "Username", "System", "Password", "wrong"));
                Assert.Null(site.Cookies.GetCookies(Site.Address)["Token"]);

                Assert.Contains("/home/Index", site.Post("Account/Login", "Username", "System", "Password", Site.SystemPassword));
                Assert.NotNull(site.Cookies.GetCookies(Site.Address)["Token"]);
                Assert.Contains(name, site.Get("Home/Index"));
            }
        }

        [Fact]
        public void APageIsNotServedWithoutSignIn()
        {
            using (var site = new Site())
            {
                var answer = site.Send(HttpMethod.Get, "Home/Index");
                Assert.Equal(HttpStatusCode.Redirect, answer.StatusCode);
                Assert.Contains("/Account/Login", answer.Headers.Location.ToString());
            }
        }
    }
}
