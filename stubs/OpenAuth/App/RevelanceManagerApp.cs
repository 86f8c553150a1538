// Stand-in for the permission library's OpenAuth.App.RevelanceManagerApp (no registry serves the
// library): module/role/org links go to Manage.Service's RelevanceManagerService; field and data
// permissions are Relevance rows too, with the table name in Description and, for data
// permissions, the row in DataId.
using System.Collections.Generic;
using System.Linq;
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using Manage.Model.Models;
using Manage.Service;

namespace OpenAuth.App
{
    public class RevelanceManagerApp
    {
        private readonly IRelevanceManagerService relevanceManagerService;
        private readonly IRelevanceRepository relRepository;
        private readonly IUnitOfWork unitOfWork;

        public RevelanceManagerApp(IRelevanceManagerService relevanceManagerService, IRelevanceRepository relRepository, IUnitOfWork unitOfWork)
        {
            this.relevanceManagerService = relevanceManagerService;
            this.relRepository = relRepository;
            this.unitOfWork = unitOfWork;
        }

        public void Assign(string type, string firstId, string[] secIds)
        {
            relevanceManagerService.Assign(type, firstId, secIds);
        }

        public void UnAssign(string type, string firstId, string[] secIds)
        {
            relevanceManagerService.UnAssign(type, firstId, secIds);
        }

        public void AssignField(string type, string firstId, string[] secIds, string tablename)
        {
            AssignDataAuthority(type, firstId, secIds, tablename, null);
        }

        public void UnAssignField(string type, string firstId, string[] secIds, string tablename)
        {
            UnAssignDataAuthority(type, firstId, secIds, tablename, null);
        }

        public void AssignDataAuthority(string type, string firstId, string[] secIds, string tablename, string dataId)
        {
            // The same links are removed first, so assigning twice keeps one row per link.
            relRepository.Delete(u => u.Key == type && u.FirstId == firstId && u.Description == tablename && u.DataId == dataId && secIds.Contains(u.SecondId));
            foreach (var secId in secIds)
            {
                relRepository.Add(new Relevance { Key = type, FirstId = firstId, SecondId = secId, Description = tablename, DataId = dataId });
            }
            unitOfWork.Commit();
        }

        public void UnAssignDataAuthority(string type, string firstId, string[] secIds, string tablename, string dataId)
        {
            relRepository.Delete(u => u.Key == type && u.FirstId == firstId && u.Description == tablename && u.DataId == dataId && secIds.Contains(u.SecondId));
            unitOfWork.Commit();
        }

        /// <summary>
        /// The fields of tablename linked under key: with returnSecondIds those linked to ids (as
        /// first ids), otherwise the first ids linked to ids (as second ids).
        /// </summary>
        public List<string> GetField(string key, bool returnSecondIds, string tablename, params string[] ids)
        {
            var links = Find(key, returnSecondIds, tablename, ids).Where(u => u.DataId == null);
            return (returnSecondIds ? links.Select(u => u.SecondId) : links.Select(u => u.FirstId)).ToList();
        }

        /// <summary>The rows of tablename that ids have data permissions on.</summary>
        public List<string> GetDataAuthorityDataId(string key, bool returnSecondIds, string tablename, params string[] ids)
        {
            return Find(key, returnSecondIds, tablename, ids).Where(u => u.DataId != null).Select(u => u.DataId).ToList();
        }

        /// <summary>The permissions that ids have on the row dataId of tablename.</summary>
        public List<string> GetDataAuthority(string key, bool returnSecondIds, string tablename, string dataId, params string[] ids)
        {
            var links = Find(key, returnSecondIds, tablename, ids).Where(u => u.DataId == dataId);
            return (returnSecondIds ? links.Select(u => u.SecondId) : links.Select(u => u.FirstId)).ToList();
        }

        private IEnumerable<Relevance> Find(string key, bool returnSecondIds, string tablename, string[] ids)
        {
            ids = ids ?? new string[0];
            return returnSecondIds
                ? relRepository.GetMany(u => u.Key == key && u.Description == tablename && ids.Contains(u.FirstId))
                : relRepository.GetMany(u => u.Key == key && u.Description == tablename && ids.Contains(u.SecondId));
        }
    }
}
