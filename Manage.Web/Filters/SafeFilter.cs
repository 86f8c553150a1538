/*
 * An MVC filter attribute whose one active effect is in OnActionExecuting. When the Islocal
 * setting is "True", it redirects each action it wraps to Monitor/Index through the "default"
 * route. It also offers two static helpers. FilterSql trims and lowercases text, then strips a
 * fixed set of characters and keywords. FilterHtml reports whether the input matches none of a
 * list of tag-like patterns. The other hooks have no effect on the request.
 */
using Manage.Core;
using Manage.Core.Common;
using Manage.Model.Models;
using Manage.Service;
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Manage.Web.Filters
{
    class SafeFilter : FilterAttribute, IActionFilter, IExceptionFilter
    {
        /// <summary>
        /// Read once for the whole application; the comparison is case-sensitive, so "true" does
        /// not trigger the redirect.
        /// </summary>
        private static string Islocal = ConfigurationManager.AppSettings["Islocal"];
        public void OnActionExecuting(ActionExecutingContext filterContext)
        {

            var controller = filterContext.RouteData.Values["controller"].ToString();
            var action = filterContext.RouteData.Values["action"].ToString();
            var parameters = filterContext.ActionDescriptor.GetParameters();
            if (Islocal == "True")
            {
                // Setting Result stops the action from running and sends the redirect instead.
                filterContext.Result = new RedirectToRouteResult(
              "default", new RouteValueDictionary(new { action = "Index", controller = "Monitor" }));
            }
        }




        public static string FilterSql(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            // Lowercasing first lets the removals match any casing, and the result is always
            // lowercase: "  Name='A' " becomes "namea".
            s = s.Trim().ToLower();
            //老版sql注入过滤

            s = s.Replace("=", "");
            s = s.Replace("'", "");
            // The surrounding spaces mean "or" is removed only as a separate word, together with
            // both spaces.
            s = s.Replace(" or ", "");
            s = s.Replace("select", "");
            s = s.Replace("update", "");
            s = s.Replace("insert", "");
            s = s.Replace("delete", "");
            s = s.Replace("declare", "");
            s = s.Replace("exec", "");
            s = s.Replace("drop", "");
            s = s.Replace("create", "");
            s = s.Replace("%", "");
            s = s.Replace("--", "");
            return s;
        }

        //是否html编码
        public static bool FilterHtml(string inputValue)
        {
            string[] regtarget = new string[]//需要验证的正则表达式
        {
          "<!--(.*?)-->",
          "<(.*?)>",
          "^>",
          "<([^>]*?)(?=<|$)",
          "(^|>)([^<]*?)(?=>)",
          "<([^>]*?)(?=<|$)",
          "(^|>)([^<]*?)(?=>)"
        };
            // Returns false at the first match, so true means no pattern matched; "a<b" matches an
            // unclosed-< pattern and gives false. A null input makes Regex.IsMatch throw.
            foreach (string item in regtarget)
            {
                if (Regex.IsMatch(inputValue, item))
                {
                    return false;
                }
            }
            return true;
        }

        public void OnActionExecuted(ActionExecutedContext filterContext)
        {
            var controller = filterContext.RouteData.Values["controller"].ToString();
            var action = filterContext.RouteData.Values["action"].ToString();
        }

        public void OnException(ExceptionContext filterContext)
        {
        }


    }
}
