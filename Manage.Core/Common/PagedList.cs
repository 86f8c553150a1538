using System.Collections.Generic;
using System.Linq;

namespace Manage.Core.Common
{
    /// <summary>
    /// 分页列表; pageIndex is 0-based, so page 2 of size 10 holds items 21 to 30.
    /// </summary>
    public class PagedList<T> : List<T>, IPagedList<T>
    {
        /// <param name="source">an ordered query; it is counted once and one page is read</param>
        public PagedList(IQueryable<T> source, int pageIndex, int pageSize)
        {
            TotalCount = source.Count();
            AddRange(source.Skip(pageIndex * pageSize).Take(pageSize).ToList());
        }

        public int TotalCount { get; private set; }
    }
}
