/*
 * Implements IXenServerStateService as CRUD over a XenServerState repository, committing each Add,
 * Update and Delete at once through the unit of work. It also provides a per-user query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using Manage.Model.Models;

namespace Manage.Service
{
    public class XenServerStateService : IXenServerStateService
    {
        private readonly IXenServerStateRepository xenServerStateRepository;
        private readonly IUnitOfWork unitOfWork;
        public XenServerStateService(IXenServerStateRepository xenServerStateRepository, IUnitOfWork unitOfWork)
        {
            this.xenServerStateRepository = xenServerStateRepository;
            this.unitOfWork = unitOfWork;
        }

        public void Add(XenServerState model)
        {
            xenServerStateRepository.Add(model);
            Save();
        }
        public void Delete(Int32 id)
        {
            XenServerState m = xenServerStateRepository.GetById(id);
            xenServerStateRepository.Delete(m);
            Save();
        }

        public XenServerState Get(Int32 id)
        {
            return xenServerStateRepository.GetById(id);
        }

        public IEnumerable<XenServerState> GetList()
        {
            return xenServerStateRepository.GetAll();
        }

        public void Update(XenServerState model)
        {
            xenServerStateRepository.Update(model);
            Save();
        }

        public void Save()
        {
            unitOfWork.Commit();
        }

        public IEnumerable<XenServerState> GetListByUserId(Guid userId)
        {
            // Queries the repository's Table directly, keeping records whose AccessUserID equals
            // userId, ordered by isAgent descending. ToList runs the query now, so the caller gets
            // a filled list rather than a deferred query. A user with no records gets an empty
            // list.
            return xenServerStateRepository.Table.Where(m => m.AccessUserID == userId).OrderByDescending(m=>m.isAgent).ToList();
        }
    }
}
