/*
 * Small static helpers for number parsing, paging, cookies and request data. StrToInt does the
 * parsing for ObjToInt and GetPageSize. OutPageList builds an HTML pager from PageLink pieces. The
 * cookie and IP helpers use the current HTTP context.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Text;
using System.Web;

namespace Manage.Core.Common
{
    /// <summary>
    /// 通用帮助方法
    /// </summary>
    public class Utils
    {
        /// <summary>
        /// 将对象转换为Int32类型，转换失败返回默认值
        /// </summary>
        public static int ObjToInt(object expression, int defValue)
        {
            // Both null and database null give the default before ToString is called.
            if (expression == null || expression == DBNull.Value)
                return defValue;
            return StrToInt(expression.ToString(), defValue);
        }

        /// <summary>
        /// 将字符串转换为Int32类型，带小数的取整数部分，转换失败返回默认值
        /// </summary>
        public static int StrToInt(string str, int defValue)
        {
            int rv;
            // Whole numbers parse here. Text like "12.7" falls through to the decimal parse and is
            // truncated toward zero to 12. "3000000000" parses as a decimal but lies outside the
            // Int32 range, so it returns defValue.
            if (int.TryParse(str, out rv))
                return rv;
            decimal dv;
            if (decimal.TryParse(str, out dv) && dv >= int.MinValue && dv <= int.MaxValue)
                return (int)dv;
            return defValue;
        }

        /// <summary>
        /// 默认每页条数：Web.config 的 appSettings "PageSize"，未设置为10
        /// </summary>
        public static int GetPageSize()
        {
            int pageSize = StrToInt(ConfigurationManager.AppSettings["PageSize"], 10);
            // A configured zero or negative value is replaced by 10, so callers can divide by the
            // result.
            return pageSize > 0 ? pageSize : 10;
        }

        /// <summary>
        /// 返回分页页码
        /// </summary>
        /// <param name="pageSize">页面大小</param>
        /// <param name="pageIndex">当前页，从1开始</param>
        /// <param name="totalCount">总记录数</param>
        /// <param name="linkUrl">链接地址，__id__代表页码</param>
        /// <param name="centSize">中间页码数量</param>
        public static string OutPageList(int pageSize, int pageIndex, int totalCount, string linkUrl, int centSize)
        {
            if (totalCount < 1 || pageSize < 1)
                return "";
            // Ceiling division: 25 records at 10 per page gives (25 + 9) / 10 = 3 pages.
            int pageCount = (totalCount + pageSize - 1) / pageSize;
            if (pageCount <= 1)
                return "";
            // A page number outside 1..pageCount is clamped into that range before the window is
            // built.
            pageIndex = Math.Max(1, Math.Min(pageIndex, pageCount));
            // The window is centred on the current page and then shifted back so it keeps centSize
            // entries near the end. For example, with 20 pages, page 19 and centSize 5: first =
            // 17, last = min(20, 21) = 20, and first is recomputed to 16, giving pages 16..20.
            int first = Math.Max(1, pageIndex - centSize / 2);
            int last = Math.Min(pageCount, first + centSize - 1);
            first = Math.Max(1, last - centSize + 1);

            var sb = new StringBuilder();
            sb.AppendFormat("<span>共{0}条记录</span>", totalCount);
            sb.Append(PageLink(linkUrl, pageIndex - 1, "«上一页", pageIndex <= 1));
            if (first > 1)
            {
                sb.Append(PageLink(linkUrl, 1, "1", false));
                // The ellipsis appears only when at least one page lies between page 1 and the
                // window.
                if (first > 2)
                    sb.Append("<span>...</span>");
            }
            for (int i = first; i <= last; i++)
            {
                // The current page is shown as a span, not a link.
                sb.Append(i == pageIndex ? string.Format("<span class=\"current\">{0}</span>", i) : PageLink(linkUrl, i, i.ToString(), false));
            }
            if (last < pageCount)
            {
                if (last < pageCount - 1)
                    sb.Append("<span>...</span>");
                sb.Append(PageLink(linkUrl, pageCount, pageCount.ToString(), false));
            }
            // "Next" is disabled on the last page, just as "previous" is disabled on page 1.
            sb.Append(PageLink(linkUrl, pageIndex + 1, "下一页»", pageIndex >= pageCount));
            return sb.ToString();
        }

        private static string PageLink(string linkUrl, int page, string text, bool disabled)
        {
            if (disabled)
                return string.Format("<span class=\"disabled\">{0}</span>", text);
            // Every occurrence of __id__ is replaced. linkUrl is needed whenever an enabled link
            // is built.
            return string.Format("<a href=\"{0}\">{1}</a>", linkUrl.Replace("__id__", page.ToString()), text);
        }

        /// <summary>
        /// 写cookie值
        /// </summary>
        /// <param name="strName">名称</param>
        /// <param name="strValue">值</param>
        /// <param name="expires">过期时间(分钟)</param>
        public static void WriteCookie(string strName, string strValue, int expires)
        {
            var cookie = new HttpCookie(strName, HttpUtility.UrlEncode(strValue));
            // The expiry is counted in minutes from local time. A zero or negative value gives a
            // cookie that is already expired.
            cookie.Expires = DateTime.Now.AddMinutes(expires);
            // Needs an active HTTP request.
            HttpContext.Current.Response.AppendCookie(cookie);
        }

        /// <summary>
        /// 获得当前请求的客户端IP
        /// </summary>
        public static string GetIP()
        {
            // Outside a request, for example on a background thread, the result is an empty
            // string.
            if (HttpContext.Current == null)
                return string.Empty;
            return HttpContext.Current.Request.UserHostAddress;
        }

        /// <summary>
        /// 导航的操作权限：键为 Navigation.ActionType 中的值，值为显示名称
        /// </summary>
        public static Dictionary<string, string> ActionType()
        {
            // A new dictionary is built on every call, so callers may change it freely.
            return new Dictionary<string, string>
            {
                { "Show", "显示" },
                { "View", "查看" },
                { "Add", "添加" },
                { "Edit", "修改" },
                { "Delete", "删除" }
            };
        }
    }
}
