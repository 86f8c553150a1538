/*
 * Adds or removes typed links from one id to several others through the relevance repository, then
 * commits the unit of work after each call.
 */
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using System.Linq;

namespace Manage.Service
{
    public class RelevanceManagerService : IRelevanceManagerService
    {
        private readonly IRelevanceRepository relRepository;
        private readonly IUnitOfWork unitOfWork;



        public RelevanceManagerService(IUnitOfWork unitOfWork,IRelevanceRepository relRepository)
        {
            this.unitOfWork = unitOfWork;
            this.relRepository = relRepository;
        }

        public void Assign(string type, string firstId, string[] secIds)
        {
            // ToLookup puts every secId under the one key firstId, e.g. {"a","b"} becomes group
            // firstId→{"a","b"}.
            relRepository.AddRelevance(type,secIds.ToLookup(u => firstId));
            unitOfWork.Commit();
        }

        public void UnAssign(string type, string firstId, string[] secIds)
        {
            relRepository.DeleteBy(type,secIds.ToLookup(u => firstId));
            unitOfWork.Commit();
        }
    }
}
