using Manage.Data.Infrastructure;
using Manage.Model.Models;
using System.Collections.Generic;
using System.Linq;

namespace Manage.Data.Repository
{
    /// <summary>
    /// Orgs; users and roles belong to orgs through "UserOrg" and "RoleOrg" relevance rows whose
    /// SecondId is the org.
    /// </summary>
    public class OrgRepository : RepositoryBase<Org>, IOrgRepository
    {
        public OrgRepository(IDatabaseFactory databaseFactory)
            : base(databaseFactory)
        {
        }

        public IEnumerable<Org> LoadOrgs()
        {
            return this.GetAll();
        }

        public IEnumerable<Org> LoadByUser(string userId)
        {
            var orgIds = DataContext.Relevances.Where(u => u.Key == "UserOrg" && u.FirstId == userId).Select(u => u.SecondId).ToList();
            return base.GetMany(u => orgIds.Contains(u.Id));
        }

        public IEnumerable<Org> LoadByRole(string roleId)
        {
            var orgIds = DataContext.Relevances.Where(u => u.Key == "RoleOrg" && u.FirstId == roleId).Select(u => u.SecondId).ToList();
            return base.GetMany(u => orgIds.Contains(u.Id));
        }

        /// <summary>
        /// The org and its descendants, found by substring match on CascadeId. An unknown orgId
        /// matches every org.
        /// </summary>
        public IEnumerable<Org> GetSubOrgs(string orgId)
        {
            var org = base.Get(u => u.Id == orgId);
            string cascadeId = org == null ? string.Empty : org.CascadeId;
            return base.GetMany(u => u.CascadeId.Contains(cascadeId));
        }
    }
}
