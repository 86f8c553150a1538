// Stand-in for the permission library's OpenAuth.App.Request (no registry serves the library):
// the list queries the controllers bind from the query string (page, limit, key and filters).
namespace OpenAuth.App.Request
{
    public class PageReq
    {
        /// <summary>1-based page number.</summary>
        public int page { get; set; }

        public int limit { get; set; }

        public string key { get; set; }

        public PageReq()
        {
            page = 1;
            limit = 10;
        }
    }

    public class QueryUserListReq : PageReq
    {
        public string orgId { get; set; }
    }

    public class QueryfirstListReq : PageReq
    {
        public string orgId { get; set; }
    }

    public class QueryCategoriesReq : PageReq
    {
        /// <summary>The category type to list; empty lists every category.</summary>
        public string TypeId { get; set; }
    }

    public class QueryAppListReq : PageReq
    {
    }

    public class QueryResourceItemListReq : PageReq
    {
        public string ResourceId { get; set; }
    }
}
