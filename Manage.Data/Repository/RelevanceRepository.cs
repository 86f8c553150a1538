/*
 * Maintains Relevance rows, each linking a FirstId to a SecondId under a Key, by deleting them and
 * adding them back through RepositoryBase.
 */
using Manage.Data.Infrastructure;
using Manage.Model.Models;
using System;
using System.Linq;

namespace Manage.Data.Repository
{
    public class RelevanceRepository : RepositoryBase<Relevance>, IRelevanceRepository
    {
        public RelevanceRepository(IDatabaseFactory databaseFactory)
            : base(databaseFactory)
        {
        }

        public void DeleteBy(string key, params string[] firstIds)
        {
            // Removes every link under key whose FirstId is listed, whatever its SecondId.
            base.Delete(u => firstIds.Contains(u.FirstId) && u.Key == key);
        }

        public void DeleteBy(string key, ILookup<string, string> idMaps)
        {
            // Deletes exact pairs only, with one delete for each FirstId and SecondId combination
            // in the lookup.
            foreach (var sameVals in idMaps)
            {
                foreach (var value in sameVals)
                {
                    base.Delete(u => u.Key == key && u.FirstId == sameVals.Key && u.SecondId == value);
                }
            }
        }

        public void AddRelevance(string key, ILookup<string, string> idMaps)
        {
            // Clearing the same pairs first keeps a repeated add from leaving duplicate rows.
            DeleteBy(key, idMaps);
            // Flattens the lookup into one Relevance per pair: {a: [x, y]} yields the rows (a, x)
            // and (a, y), all stamped with the current local time.
            idMaps.SelectMany(sameVals => sameVals, (sameVals, value) => new Relevance
            {
                Key = key,
                FirstId = sameVals.Key,
                SecondId = value,
                OperateTime = DateTime.Now
            }).ToList().ForEach(u => { base.Add(u); });
        }
    }
}
