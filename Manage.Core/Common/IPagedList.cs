using System.Collections.Generic;

namespace Manage.Core.Common
{
    /// <summary>
    /// 分页列表: the items of one page plus the number of items on all pages.
    /// </summary>
    public interface IPagedList<T> : IList<T>
    {
        int TotalCount { get; }
    }
}
