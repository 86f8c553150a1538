// Stand-in for the permission library's OpenAuth.App.AppManager (no registry serves the library):
// the Application rows through Manage.Data.
using System.Collections.Generic;
using System.Linq;
using Manage.Data.Infrastructure;
using Manage.Model.Models;
using OpenAuth.App.Request;

namespace OpenAuth.App
{
    public class AppManager
    {
        private readonly IRepository<Application> repository;
        private readonly IUnitOfWork unitOfWork;

        public AppManager(IRepository<Application> repository, IUnitOfWork unitOfWork)
        {
            this.repository = repository;
            this.unitOfWork = unitOfWork;
        }

        public List<Application> GetList(QueryAppListReq request)
        {
            return repository.GetAll().ToList();
        }

        public void Add(Application obj)
        {
            repository.Add(obj.WithId());
            unitOfWork.Commit();
        }

        public void Update(Application obj)
        {
            repository.Update(obj);
            unitOfWork.Commit();
        }

        public void Delete(string[] ids)
        {
            repository.Delete(u => ids.Contains(u.Id));
            unitOfWork.Commit();
        }
    }
}
