// Stand-in for the permission library's OpenAuth.App.SSO.AuthUtil (no registry serves the library;
// the original asks a sign-in server). A plain local sign-in service: the account "System" (in any
// letter case, as AccountController.Login takes it) is checked against the appSetting
// SystemPassword, any other account against the User table; a signed-in account is kept under a
// new token (in memory, sent back as the cookie "Token" by the caller), and the current user's
// modules, roles and orgs come from IAuthoriseFactory.
using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Manage.Data.Repository;
using Manage.Service;

namespace OpenAuth.App.SSO
{
    public class AuthUtil
    {
        /// <summary>token -> account, for as long as the site runs.</summary>
        private static readonly ConcurrentDictionary<string, string> tokens = new ConcurrentDictionary<string, string>();

        /// <summary>The token of this request: the query string "Token", else the cookie "Token".</summary>
        private static string GetToken()
        {
            var request = HttpContext.Current.Request;
            var token = request.QueryString[SSOController.Token];
            if (!string.IsNullOrEmpty(token))
            {
                return token;
            }
            var cookie = request.Cookies[SSOController.Token];
            return cookie == null ? string.Empty : cookie.Value;
        }

        private static string GetAccount()
        {
            var token = GetToken();
            string account;
            if (string.IsNullOrEmpty(token) || !tokens.TryGetValue(token, out account))
            {
                return null;
            }
            return account;
        }

        public static LoginResult Login(string appKey, string username, string pwd)
        {
            var result = new LoginResult();
            try
            {
                if (string.Equals(username, "System", StringComparison.OrdinalIgnoreCase))
                {
                    if (pwd != ConfigurationManager.AppSettings["SystemPassword"])
                    {
                        throw new Exception("密码错误");
                    }
                    username = "System";
                }
                else
                {
                    var user = DependencyResolver.Current.GetService<IUserRepository>().Get(u => u.Account == username);
                    if (user == null)
                    {
                        throw new Exception("用户不存在");
                    }
                    if (user.Password != pwd)
                    {
                        throw new Exception("密码错误");
                    }
                }
                result.Token = Guid.NewGuid().ToString("N");
                tokens[result.Token] = username;
                result.Code = 200;
            }
            catch (Exception ex)
            {
                result.Code = 500;
                result.Message = ex.Message;
            }
            return result;
        }

        public static bool CheckLogin(string remark)
        {
            return GetAccount() != null;
        }

        /// <summary>null when the request carries no valid sign-in.</summary>
        public static UserWithAccessedCtrls GetCurrentUser(string remark)
        {
            var account = GetAccount();
            if (account == null)
            {
                return null;
            }
            var service = DependencyResolver.Current.GetService<IAuthoriseFactory>().Create(account);
            var elements = service.GetModuleElements();
            return new UserWithAccessedCtrls
            {
                User = service.User,
                Modules = service.GetModules().Select(m =>
                {
                    ModuleView view = m;
                    view.Elements = elements.Where(e => e.ModuleId == m.Id).OrderBy(e => e.Sort).ToList();
                    return view;
                }).ToList(),
                Roles = service.GetRoles(),
                Orgs = service.GetOrgs()
            };
        }

        public static bool Logout()
        {
            var token = GetToken();
            string account;
            if (!string.IsNullOrEmpty(token))
            {
                tokens.TryRemove(token, out account);
            }
            return true;
        }
    }
}
