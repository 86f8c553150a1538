/*
 * Declares maintenance of relation records grouped by a key string: deleting them by key plus
 * first ids or by a lookup of ids, and adding them from a lookup in which each id maps to many
 * ids.
 */
using Manage.Data.Infrastructure;
using Manage.Model.Models;
using System.Linq;

namespace Manage.Data.Repository
{
    /// <summary>
    /// 关系对应仓储接口
    /// </summary>
    public interface IRelevanceRepository : IRepository<Relevance>
    {
        void DeleteBy(string key, params string[] firstIds);
        void DeleteBy(string key, ILookup<string, string> idMaps);
        void AddRelevance(string key, ILookup<string, string> idMaps);
    }
}
