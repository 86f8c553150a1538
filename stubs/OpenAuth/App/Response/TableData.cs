// Stand-in for the permission library's OpenAuth.App.Response.TableData (no registry serves the
// library): one page of a table, as the list pages read it.
namespace OpenAuth.App.Response
{
    public class TableData
    {
        /// <summary>0 when the page was read.</summary>
        public int code { get; set; }

        public string msg { get; set; }

        /// <summary>The number of rows over all pages.</summary>
        public int count { get; set; }

        public dynamic data { get; set; }

        public TableData()
        {
            code = 0;
            msg = "加载成功";
        }
    }
}
