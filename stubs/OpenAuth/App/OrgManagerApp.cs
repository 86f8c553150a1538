// Stand-in for the permission library's OpenAuth.App.OrgManagerApp (no registry serves the
// library): hands on to the Org repository of Manage.Data.
using System.Collections.Generic;
using System.Linq;
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using Manage.Model.Models;

namespace OpenAuth.App
{
    public class OrgManagerApp
    {
        private readonly IOrgRepository orgRepository;
        private readonly IUnitOfWork unitOfWork;

        public OrgManagerApp(IOrgRepository orgRepository, IUnitOfWork unitOfWork)
        {
            this.orgRepository = orgRepository;
            this.unitOfWork = unitOfWork;
        }

        public List<Org> LoadForUser(string userId)
        {
            return orgRepository.LoadByUser(userId).ToList();
        }

        public List<Org> LoadForRole(string roleId)
        {
            return orgRepository.LoadByRole(roleId).ToList();
        }

        public void Add(Org org)
        {
            orgRepository.Add(org.WithId());
            unitOfWork.Commit();
        }

        public void Update(Org org)
        {
            // The sign-in may already have loaded the stored org into this request's context.
            var stored = orgRepository.GetById(org.Id);
            if (stored != null)
            {
                orgRepository.Detach(stored);
            }
            orgRepository.Update(org);
            unitOfWork.Commit();
        }

        public void DelOrg(string[] ids)
        {
            orgRepository.Delete(u => ids.Contains(u.Id));
            unitOfWork.Commit();
        }
    }
}
